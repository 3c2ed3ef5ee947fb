using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Results panel: the first level lists each results parameter of the configuration (ResultsParametersDB) with the
    /// number of the exercise's infractions among its values; a parameter's click lists, on the second level, its
    /// infractions that the exercise committed with how many times; the back button returns to the first level. The
    /// class that the panel's prefab held is missing from the sources: written from its callers (HDES_Results, the
    /// HUDInfoScreenData of ContextScreenInformation, HWID_ResultsParameterHSelectionButton's published values).
    /// </summary>
    public class HCOM_Results : AbstractHComponent
    {
        private const string LOG_TAG = "HCOM_Results";

        private HDES_Results resultsDescriptor;
        private IConfiguration configuration;
        private IEventHUB eventHub;
        private Subscription<ResultsParamValue[]> valuesSubscription;

        [Inject]
        private void PostInject(IEventHUB eventHUB, IConfiguration configuration)
        {
            this.eventHub = eventHUB;
            this.configuration = configuration;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            resultsDescriptor = (HDES_Results)descriptor;
            resultsDescriptor.BackButton.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(ShowLevel1);
        }

        public override void ShowComponent(object screenData)
        {
            HUDInfoScreenData info = screenData as HUDInfoScreenData;
            if (ObjectUtil.IsNull(info) || ObjectUtil.IsNull(info.exerciseResults))
            {
                Debug.LogError(LOG_TAG + " Results panel shown without the exercise's results");
                return;
            }

            if (ObjectUtil.IsNull(valuesSubscription))
            {
                valuesSubscription = eventHub.Subscribe<ResultsParamValue[]>(ShowLevel2);
            }

            // How many times the exercise committed each infraction, by its id.
            Dictionary<string, int> committed = (info.exerciseResults.Infractions ?? new List<HistoryLog>())
                .GroupBy(i => i.Id).ToDictionary(g => g.Key, g => g.Count());
            HUDTools.DestroyChildren(resultsDescriptor.GridLevel1.transform);
            foreach (ResultsParam param in configuration.ResultsParametersDB.Parameters)
            {
                ResultsParam shown = new ResultsParam(param.key, "0", param.Title, param.Description) { Color = param.Color };
                int total = 0;
                foreach (KeyValuePair<string, int> infraction in committed)
                {
                    ResultsParamValue value = param.GetValue(infraction.Key);
                    if (ObjectUtil.IsNotNull(value))
                    {
                        shown.AddValue(new ResultsParamValue(value.ID, value.Title, value.Description, infraction.Value.ToString(), value.ShowValueAs, value.MiniIcon, value.Atlas, value.Category));
                        total += infraction.Value;
                    }
                }
                shown.value = total.ToString();
                CreateRow(shown, resultsDescriptor.GridLevel1.gameObject);
            }

            ShowLevel1();
            base.ShowComponent();
        }

        public override void HideComponent()
        {
            if (ObjectUtil.IsNotNull(valuesSubscription))
            {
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
            foreach (ResultsParamValue value in values)
            {
                CreateRow(value, resultsDescriptor.GridLevel2.gameObject);
            }
            resultsDescriptor.MenuLevel1.SetActive(false);
            resultsDescriptor.MenuLevel2.SetActive(true);
            EventSystem.current.SetSelectedGameObject(resultsDescriptor.BackButton.gameObject);
        }

        private void CreateRow(object data, GameObject grid)
        {
            HWidget row = _guiService.CreateHUDElement(data.GetType().ToString(), grid);
            row.ParentComponent = this;
            row.ApplyData(data);
        }
    }
}
