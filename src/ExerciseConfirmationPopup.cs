/*
 * Confirmation popup for an exercise that adds one parameter row per entry in the data under a
 * vertical layout group. Each row's title and value are localized through the parameter database
 * read from configuration at injection. The common sprite atlas is also requested at injection.
 * HandleOnAtlasReady stores the atlas when it arrives, and the SCENARIO parameter uses it to set
 * the popup image.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

internal class ExerciseConfirmationPopup : COM_Popup
{
    [SerializeField]
    private VerticalLayoutGroup _gridComponent;
    private IConfiguration _configuration;
    private ParamDB _paramDB;
    public Image image;
    UnityEngine.U2D.SpriteAtlas atlas;

    [Inject]
    void PostInject(IConfiguration configuration, ILocalizationService localization)
    {
        _configuration = configuration;
        _localization = localization;

        // The parameter database is cached once here, and CreateParamsHUDElement looks up every
        // row's title and value text in it.
        _paramDB = _configuration.OriginalSimParametersDB;

        atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
    }

    public override void Show(IPopupData data)
    {
        ExerciseParamsPopupData exercisePopupData = data as ExerciseParamsPopupData;
        base.Show(exercisePopupData);
        CreateParamsHUDElement(exercisePopupData);
    }

    public override void Show(IPopupData data, System.Func<string, bool> callback)
    {
        ExerciseParamsPopupData exercisePopupData = data as ExerciseParamsPopupData;
        base.Show(data, callback);
        CreateParamsHUDElement(exercisePopupData);
    }

    void CreateParamsHUDElement(ExerciseParamsPopupData paramsPopupData)
    {
        GameObject paramsButton = Resources.Load<GameObject>("XMLParamsInfoButton");

        // A child is instantiated for every entry. An instance without an HDES_InfoParam component
        // still stays in the layout but gets no text.
        foreach (KeyValuePair<string, string> param in paramsPopupData.Params)
        {
            GameObject Go = HUDTools.AddChild(_gridComponent.gameObject, paramsButton);

            HDES_InfoParam paramComponent = Go.GetComponent<HDES_InfoParam>();

            if (paramComponent != null)
            {
                ExerciseParam _param = _paramDB.GetParamByID(param.Key);

                // Only the SCENARIO entry changes the image, using the icon name of the chosen
                // value. The icon lookup needs the atlas to have been stored by then.
                if (param.Key.Equals("SCENARIO"))
                    image.sprite = atlas.GetSprite(_param.GetValue(param.Value).Icon);

                paramComponent.m_Title.text = _localization.Get(_param.Title);
                paramComponent.SetParamValue(_localization.Get(_param.GetValue(param.Value).ShowValueAs));
            }
        }
        // Forces the layout group to position the new rows now, rather than on a later layout
        // pass.
        _gridComponent.SetLayoutHorizontal();
        _gridComponent.SetLayoutVertical();

        // After the rows are built, Unity is asked to unload assets that nothing references, and
        // then a full garbage collection runs.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    void HandleOnAtlasReady(UnityEngine.Object _atlas)
    {
        atlas = (UnityEngine.U2D.SpriteAtlas)_atlas;
    }
}
