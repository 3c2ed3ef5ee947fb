/*
 * Option panel for an indication, a scaled mesh under the root object whose size, vertical or
 * horizontal placement and enabled look are kept in its TMAsset. InitItem loads the record by the
 * root's name, scales the root to Asset.Size, gathers the mesh renderers and sets their opacity
 * from the enabled toggle. Vertical placement raises the root 3 units, while horizontal placement
 * lays it flat with a 90 degree turn about x; each step is written back through MoveItem and
 * RotateItem. This object's own scale is kept at the inverse of the root scale.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;

public class IndicationController : AssetController {
    [SerializeField]
    [Header("Indication")]
    private Toggle verticalToggle;

    public static float VerticalDistanceToFloor => verticalDistanceToFloor;
    [SerializeField]
    private const float verticalDistanceToFloor = 3f;
    public enum BlendMode {
        Opaque,
        Transparent
    }

    private GameObject assetPrefab;

    private const float _invisibleHaloAlpha = 0.25f;

    private List<MeshRenderer> _indicatioRenderers;

    public override void InitItem() {
        InitItem(false);
    }

    private void InitItem(bool restoring) {
        string[] names = transform.root.gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(names.Last());
        Asset = _tmGlobalService.TMAssetsManager.GetItem(_aId);
        assetPrefab = transform.root.gameObject;
        assetPrefab.transform.localScale = Asset.Size;
        // Reading renderer.material gives each renderer its own material instance, so the emission
        // and alpha changes made here stay off the shared material.
        _indicatioRenderers = assetPrefab.GetComponentsInChildren<MeshRenderer>().ToList();
        _indicatioRenderers.ForEach(renderer => {
            renderer.material.DisableKeyword("_EMISSION");
        });
        // A restored indication already holds its stored position and angle, so placing it again
        // would add the offset or rotation a second time.
        if (!restoring) {
            PlaceInitial();
        }
        setColor(enableToggle.isOn);
    }

    public override void Restore(TMAsset asset) {
        Asset = asset;
        ReadScripts();
        InitItem(restoring: true);
        transform.localEulerAngles = Vector3.zero;
        // Inverting the root scale cancels it for this object, e.g. Size (2, 1, 4) gives (0.5, 1,
        // 0.25). A zero component gives an infinite float rather than an exception.
        Vector3 scale = new Vector3(1 / Asset.Size.x, 1 / Asset.Size.y, 1 / Asset.Size.z);
        transform.localScale = scale;
        UpdateValues();
    }

    public void PlaceInitial() {
        if (Asset.Vertical) {
            assetPrefab.transform.localPosition += new Vector3(0, VerticalDistanceToFloor, 0);
            MoveItem();
        }
        else {
            assetPrefab.transform.Rotate(new Vector3(90, 0, 0));
            RotateItem();
        }
    }

    public void ShowScaleGizmo() {
        _tmSceneService.ShowScaleGizmo(assetPrefab);
    }

    public override void ScaleItem() {
        Asset.Size = assetPrefab.transform.localScale;
        Vector3 scale = new Vector3(1 / Asset.Size.x, 1 / Asset.Size.y, 1 / Asset.Size.z);
        transform.localScale = scale;
    }

    public void SwitchToHorizontal() {
        // Lowering by the offset and turning +90 about x undoes SwitchToVertical, which raises by
        // the offset and turns -90.
        assetPrefab.transform.localPosition += new Vector3(0, -VerticalDistanceToFloor, 0);
        MoveItem();
        assetPrefab.transform.Rotate(new Vector3(90, 0, 0));
        RotateItem();
        Asset.Vertical = false;
    }

    public void SwitchToVertical() {
        assetPrefab.transform.localPosition += new Vector3(0, VerticalDistanceToFloor, 0);
        MoveItem();
        assetPrefab.transform.Rotate(new Vector3(-90, 0, 0));
        RotateItem();
        Asset.Vertical = true;
    }

    public void OnVerticalTogglePressed() {
        // Acts only when the toggle differs from Asset.Vertical, so a toggle already in step, such
        // as after UpdateValues, moves nothing.
        if (verticalToggle.isOn != Asset.Vertical) {
            if (verticalToggle.isOn) {
                SwitchToVertical();
                verticalToggle.GetComponent<ItemToggleController>().ChangeBackground();
            }
            else {
                SwitchToHorizontal();
                verticalToggle.GetComponent<ItemToggleController>().ChangeBackground();
            }
        }
        
    }

    public override void UpdateValues() {
        base.UpdateValues();
        verticalToggle.isOn = Asset.Vertical;
    }

    private void setColor(bool isActive) {
        _indicatioRenderers.ForEach((renderer) => {
            if(ObjectUtil.IsNotNull(renderer.material)) {
                Color colorValue = renderer.material.color;
                if (isActive) {
                    SetupMaterialWithBlendMode(renderer.material, BlendMode.Opaque);
                    colorValue.a = 1;
                }
                else {
                    SetupMaterialWithBlendMode(renderer.material, BlendMode.Transparent);
                    // Disabled indications stay visible at a quarter opacity.
                    colorValue.a = _invisibleHaloAlpha;
                }
                renderer.material.color = colorValue;
            }
        });
    }

    public override void SetEnabled() {
        base.SetEnabled();
        setColor(enableToggle.isOn);
    }

    private void SetupMaterialWithBlendMode(Material material, BlendMode blendMode)
    {
        switch (blendMode)
        {
            case BlendMode.Opaque:
                // These are properties of Unity's Standard shader. A render queue of -1 returns
                // the material to its shader's default queue.
                material.SetOverrideTag("RenderType", "");
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = -1;
                break;
            case BlendMode.Transparent:
                // Uses premultiplied blending (One, OneMinusSrcAlpha) with depth writes off, drawn
                // in queue 3000 after opaque geometry.
                material.SetOverrideTag("RenderType", "Transparent");
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;
                break;
            default:
                throw new System.ArgumentOutOfRangeException("blendMode", blendMode, null);
        }
    }
}
