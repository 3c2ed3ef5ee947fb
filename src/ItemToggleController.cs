/*
 * Keeps a toggle's background image in step with its on/off state by swapping between two
 * serialized sprites. Start applies the right sprite once, and other controllers call
 * ChangeBackground after they change isOn.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.UI;

//***************************************************************
/// <summary>
/// Controller which manages the behaviour of a single item toggle.
/// </summary>
//***************************************************************
public class ItemToggleController : MonoBehaviour
{
    #region Serialized Fields

    [SerializeField]
    private Toggle toggle;

    [SerializeField]
    private Image background;

    [SerializeField]
    private Sprite onSprite;

    [SerializeField]
    private Sprite offSprite;
    #endregion

    //-----------------------------------------------------------------
    // Functions

    private void Start()
    {
        ChangeBackground();
    }

    /// <summary>
    /// This class does not listen for toggle changes itself, so whoever sets isOn, such as
    /// SpawnPointController or TriggerController, calls this afterwards.
    /// </summary>
    public void ChangeBackground()
    {
        if (toggle.isOn)
            background.sprite = onSprite;
        else
            background.sprite = offSprite;
    }
}
