/*
 * Fills a results panel from title-value pairs, adding rows one at a time with a delay between
 * them. The first pair becomes a total row, shown first with an empty value and replaced at the
 * end with its real value. The middle pairs become generic rows, and the last pair goes to the
 * bottom menu with its own prefab. Each row is instantiated, injected through the container and
 * filled through its info component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UI = UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class ParamsScreen : SpecialScreen
    {
        [SerializeField] [FormerlySerializedAs("ExitButton")]
        private UI.Button exitButton;

        [SerializeField] [FormerlySerializedAs("GenericParamPrefab")]
        private GameObject genericParamPrefab;

        [SerializeField] [FormerlySerializedAs("TimeParamPrefab")]
        private GameObject totalResultParamPrefab;

        [SerializeField]
        private GameObject enterParamPrefab;

        [SerializeField]
        private GameObject menuRoot;

        [SerializeField]
        private GameObject bottonMenu;
    
        /// <summary>
        /// Seconds between successive middle rows.
        /// </summary>
        [SerializeField] 
        private float waitBetweenRows = 2f;

        private DiContainer container;

        private Param[] resultsParams;
    
        [Inject]
        private void InitReferences(DiContainer diContainer)
        {
            container = diContainer;
        }
    
        public override void SetParams(params object[] optionals)
        {
            // The first optional argument must be a sequence of title-value pairs; the cast throws
            // for any other type.
            var rowsInfo = (IEnumerable<KeyValuePair<string, string>>) optionals[0];
            ShowComponent(rowsInfo);
        }
        private void ShowComponent(IEnumerable<KeyValuePair<string, string>> rowsInfo)
        {
            if (rowsInfo != null)
            {
                StartCoroutine(CreateParamsHUDElement(rowsInfo.ToArray()));
            }
            // The exit button is selected whether or not rows were given, and before any row
            // appears.
            EventSystem.current.SetSelectedGameObject(exitButton.gameObject);
        }

        private IEnumerator CreateParamsHUDElement(IList<KeyValuePair<string, string>> rowsInfo)
        {
            // An empty list adds no rows.
            if (rowsInfo.Count == 0)
            {
                yield break;
            }
        
            // For pairs A, B, C, D: A appears at once with an empty value, and B and C follow 2 s
            // apart at indices 1 and 2. D goes to the bottom menu right after C, and then A's
            // placeholder is replaced by A with its value.
            var firstValue = new KeyValuePair<string, string>(rowsInfo[0].Key, string.Empty);
            CreateRow(totalResultParamPrefab, firstValue, 0, menuRoot);

            var i = 1;
            for (; i < rowsInfo.Count - 1; i++)
            {
                yield return new WaitForSeconds(waitBetweenRows);
                CreateRow(genericParamPrefab, rowsInfo[i], i, menuRoot);
            }

            CreateRow(enterParamPrefab, rowsInfo[i], i, bottonMenu);

            // The placeholder total row sits at sibling index 0 of menuRoot, because it was
            // created with index 0.
            Destroy(menuRoot.transform.GetChild(0).gameObject);

            CreateRow(totalResultParamPrefab, rowsInfo[0], 0, menuRoot);
        }
    
        private void CreateRow(GameObject prefab, KeyValuePair<string, string> rowInfo, int rowIndex, GameObject menuParent)
        {
            // A null value is shown as "-".
            var nonNullValue = rowInfo.Value ?? "-";
            CreateRow(prefab, rowInfo.Key, nonNullValue, rowIndex, menuParent);
        }
    
        private void CreateRow(GameObject prefab, string title, string value, int rowIndex, GameObject menuParent)
        {
            var go = Instantiate(prefab);
            go.transform.SetParent(menuParent.transform);
            go.transform.SetSiblingIndex(rowIndex);
            // Injects the new row's components before they are filled, so any injected fields they
            // use are already set.
            container.InjectGameObject(go);
            // The prefab must carry HDES_InfoParam on its root object.
            var infofParam = go.GetComponent<HDES_InfoParam>();
            infofParam.m_Title.text = title;
            infofParam.SetParamValue(value);
        }
    }
}
