using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Componente de una categoría del panel del instructor: al mostrarse comprueba si la categoría está disponible
    /// para el vehículo del alumno (si no, la quita del panel) y su botón de categoría abre y cierra sus opciones.
    /// </summary>
    public abstract class InstructorHComponent : AbstractHComponent
    {
        /// <summary>
        /// Si la categoría está disponible; lo fijan las subclases en CheckCategoryAvailability.
        /// </summary>
        protected bool Available { get; set; } = true;

        private bool _opened;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            var category = descriptor.CategoryComponent;
            if (ObjectUtil.IsNotNull(category.CategoryButton))
            {
                category.CategoryButton.onClick.AddListener(ToggleCategory);
            }
        }

        public override void ShowComponent(object screenData)
        {
            CheckCategoryAvailability();
            if (!Available)
            {
                gameObject.SetActive(false);
                return;
            }
            ShowCategoryOptions(false);
        }

        /// <summary>
        /// Comprueba si la categoría está disponible.
        /// </summary>
        protected virtual void CheckCategoryAvailability()
        {
        }

        private void ToggleCategory()
        {
            ShowCategoryOptions(!_opened);
        }

        private void ShowCategoryOptions(bool open)
        {
            _opened = open;
            var category = ComponentDescriptor.CategoryComponent;
            if (category.CategoryOptions != null)
            {
                foreach (GameObject option in category.CategoryOptions)
                {
                    HUDTools.SetActive(option, open);
                }
            }
            if (ObjectUtil.IsNotNull(category.OpeningSprite))
            {
                category.OpeningSprite.rectTransform.localEulerAngles = open ? Vector3.forward * 180f : Vector3.zero;
            }
        }

        protected virtual void OnDestroy()
        {
            if (ComponentDescriptor != null && ObjectUtil.IsNotNull(ComponentDescriptor.CategoryComponent.CategoryButton))
            {
                ComponentDescriptor.CategoryComponent.CategoryButton.onClick.RemoveListener(ToggleCategory);
            }
        }
    }
}
