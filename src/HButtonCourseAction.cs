/*
 * Button bound to one course. ApplyData copies a Course into the serialized courseData fields. On
 * selection it publishes courseData to the event hub. When sending its FSM event, it packs the
 * course into a new HUDTeachingPlanScreenData and puts it in the global PlayMaker variable
 * gCourseInfo.
 */
using TellaDor.HUD;
using UnityEngine;
using HutongGames.PlayMaker;

public class HButtonCourseAction : HFsmEventButton
{
    [SerializeField]
    protected CourseInfo courseData;

    /// <summary>
    /// A new ScriptableObject instance is created on each send. If no global variable named
    /// gCourseInfo exists, the data is built but not stored anywhere.
    /// </summary>
    protected override void SendData(PlayMakerFSM playMakerFsm)
    {
        HUDTeachingPlanScreenData dataCourse = ScriptableObject.CreateInstance<HUDTeachingPlanScreenData>();
        dataCourse.course.ID = courseData.ID;
        dataCourse.course.Name = courseData.Name.text;
        dataCourse.course.Description = courseData.Description;
        dataCourse.course.Exercise = courseData.Exercises;

        FsmObject var = FsmVariables.GlobalVariables.GetFsmObject("gCourseInfo");
        if (ObjectUtil.IsNotNull(var))
        {
            var.Value = dataCourse;
        }
    }

    public override void ProcessOnSelect()
    {
        // Switch the description according this button
        eventHUB.Publish(courseData);
    }

    /// <summary>
    /// The cast throws for objects that are not a Course. Null returns early and leaves the
    /// previous values shown.
    /// </summary>
    public override void ApplyData(object data)
    {
        TellaDor.Course _data = (TellaDor.Course)data;

		if (_data == null)
			return;
        courseData.Name.text = _data.Name;
        courseData.ID = _data.ID;
        courseData.Description = _data.Description;
        courseData.Exercises = _data.Exercise;
    }

    protected override void SetValues()
    {
    }
    /// <summary>
    /// This hides the inherited ToString with a static method that returns the full type name, so
    /// it can be called without an instance.
    /// </summary>
    public new static string ToString()
    {
        return typeof(HButtonCourseAction).ToString();
    }
}
