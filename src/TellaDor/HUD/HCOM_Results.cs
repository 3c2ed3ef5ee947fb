using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Results panel: the exercise's title and description, the time it lasted (its minutes' and seconds' digits, and
    /// the time bar filled by its share of the session's time); the first level lists each results parameter of the
    /// configuration (ResultsParametersDB) with the number of the exercise's infractions among its values; a
    /// parameter's click lists, on the second level, its infractions that the exercise committed with how many times;
    /// the back button returns to the first level. Each level's buttons go up and down in turn, its accept or back
    /// button last.
    /// </summary>
    public class HCOM_Results : AbstractHComponent
    {
        private const string LOG_TAG = "HCOM_Results";
        private const string DIGITS_ATLAS = "HUD_GP_CommonAtlas.spriteatlas";

        private HDES_Results resultsDescriptor;
        private IConfiguration configuration;
        private IEventHUB eventHub;
        private IContextService context;
        private Subscription<ResultsParamValue[]> valuesSubscription;

        [Inject]
        private void PostInject(IEventHUB eventHUB, IConfiguration configuration, IContextService context)
        {
            this.eventHub = eventHUB;
            this.configuration = configuration;
            this.context = context;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            resultsDescriptor = (HDES_Results)descriptor;
            resultsDescriptor.BackButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ShowLevel1);
        }

        public override void ShowComponent(object screenData)
        {
            // Only level 1 is rebuilt here; ShowLevel2 rebuilds level 2 each time it is called.
            HUDTools.DestroyChildren(resultsDescriptor.GridLevel1.transform);
            HUDInfoScreenData info = screenData as HUDInfoScreenData;
            if (ObjectUtil.IsNull(info) || ObjectUtil.IsNull(info.exerciseResults))
            {
                Debug.LogError(LOG_TAG + " Results panel shown without the exercise's results");
                return;
            }

            // The subscription is made once per show; HideComponent drops it and the next show
            // makes it again. While shown, every ResultsParamValue[] published on the hub rebuilds
            // level 2.
            if (ObjectUtil.IsNull(valuesSubscription))
            {
                valuesSubscription = eventHub.Subscribe<ResultsParamValue[]>(ShowLevel2);
            }

            IExerciseConfiguration exercise = context.CurrentExerciseConfiguration;
            resultsDescriptor.TittleText.text = Localization.Get(exercise.Title);
            resultsDescriptor.SubtittleText.text = Localization.Get(exercise.Description);
            ShowTime(info.exerciseResults.ExerciseTime);

            // How many times the exercise committed each infraction, by its id.
            Dictionary<string, int> committed = (info.exerciseResults.Infractions ?? new List<HistoryLog>())
                .GroupBy(i => i.Id).ToDictionary(g => g.Key, g => g.Count());
            List<Selectable> rows = new List<Selectable>();
            foreach (ResultsParam param in configuration.ResultsParametersDB.Parameters)
            {
                // A new parameter is built on each show, so the configuration's parameter is only
                // read. Its values are only the infractions committed.
                ResultsParam shown = new ResultsParam(param.key, "0", param.Title, param.Description) { Color = param.Color };
                int total = 0;
                foreach (KeyValuePair<string, int> infraction in committed)
                {
                    // An infraction id that the parameter does not list adds nothing to it. An id
                    // listed by several parameters counts in each of them.
                    ResultsParamValue value = param.GetValue(infraction.Key);
                    if (ObjectUtil.IsNotNull(value))
                    {
                        shown.AddValue(new ResultsParamValue(value.ID, value.Title, value.Description, infraction.Value.ToString(), value.ShowValueAs, value.MiniIcon, value.Atlas, value.Category));
                        // The row's value is the sum of the counts: infraction X twice and Y once
                        // shows "3".
                        total += infraction.Value;
                    }
                }
                shown.value = total.ToString();
                rows.Add(CreateRow(shown, resultsDescriptor.GridLevel1.gameObject));
            }
            // The accept button closes level 1, as the back button closes level 2.
            rows.Add(resultsDescriptor.AcceptButton);
            HUDNavigation.LinkVertically(rows);

            // Each show starts on level 1 with accept selected, even if level 2 was open before.
            ShowLevel1();
            base.ShowComponent();
        }

        public override void HideComponent()
        {
            if (ObjectUtil.IsNotNull(valuesSubscription))
            {
                // Once unsubscribed, hub events no longer rebuild level 2 while the panel is
                // hidden.
                eventHub.UnSubscribe(valuesSubscription);
                valuesSubscription = null;
            }
            base.HideComponent();
        }

        private void ShowLevel1()
        {
            resultsDescriptor.MenuLevel2.SetActive(false);
            resultsDescriptor.MenuLevel1.SetActive(true);
            EventSystem.current.SetSelectedGameObject(resultsDescriptor.AcceptButton.gameObject);
        }

        private void ShowLevel2(ResultsParamValue[] values)
        {
            HUDTools.DestroyChildren(resultsDescriptor.GridLevel2.transform);
            List<Selectable> rows = values.Select(value => CreateRow(value, resultsDescriptor.GridLevel2.gameObject)).ToList();
            rows.Add(resultsDescriptor.BackButton);
            HUDNavigation.LinkVertically(rows);
            resultsDescriptor.MenuLevel1.SetActive(false);
            resultsDescriptor.MenuLevel2.SetActive(true);
            EventSystem.current.SetSelectedGameObject(resultsDescriptor.BackButton.gameObject);
        }

        private Selectable CreateRow(object data, GameObject grid)
        {
            HWidget row = _guiService.CreateHUDElement(data.GetType().ToString(), grid);
            row.ParentComponent = this;
            row.ApplyData(data);
            return row.GetComponent<Selectable>();
        }

        // The time's digits (the sprites that TimeUtils names) and the share of the session's time (none without limit).
        private void ShowTime(float time)
        {
            string sessionTime;
            float limit;
            // The fill is time over SESSION_TIME, parsed with the invariant culture and clamped to
            // 0..1. For example, 450 over "600" gives 0.75, and 900 over "600" gives 1. A missing,
            // unparsable or non-positive limit gives 0.
            resultsDescriptor.TimeBar.fillAmount = context.OriginalExerciseParameteres.TryGetValue("SESSION_TIME", out sessionTime)
                && float.TryParse(sessionTime, NumberStyles.Float, CultureInfo.InvariantCulture, out limit) && limit > 0f
                ? Mathf.Clamp01(time / limit)
                : 0f;

            string tenMinute, unitMinute, tenSecond, unitSecond;
            TimeUtils.GetSpritesNameForTime(time, out tenMinute, out unitMinute, out tenSecond, out unitSecond);
            // The digit sprites are only set inside the callback, once the atlas is handed over.
            _guiService.GetSpriteAtlas(DIGITS_ATLAS, atlas =>
            {
                SpriteAtlas digits = (SpriteAtlas)atlas;
                resultsDescriptor.TenMinute.sprite = digits.GetSprite(tenMinute);
                resultsDescriptor.UnitMinute.sprite = digits.GetSprite(unitMinute);
                resultsDescriptor.TenSecond.sprite = digits.GetSprite(tenSecond);
                resultsDescriptor.UnitSecond.sprite = digits.GetSprite(unitSecond);
            });
        }
    }
}
