/*
 * Shows and hides a popup with a title, subtitle, body text and optional icon. The texts are
 * treated as localization keys when a localization service has been injected, and are shown as-is
 * otherwise. The serialized fields, exposed through the properties, supply the values for the
 * parameterless ShowPopup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;
using TellaDor.Services;

namespace TrainingManager.UI
{
    public partial class InfoPopupController : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI title;
        [SerializeField]
        private TextMeshProUGUI subtitle;
        [SerializeField]
        private TextMeshProUGUI content;
        [SerializeField]
        private Image icon;
        [SerializeField]
        private string titleText;
        [SerializeField]
        private string subtitleText;
        [SerializeField]
        private string contentText;
        [SerializeField]
        private Sprite iconSprite;
        [SerializeField]
        private Color titleColor;

        [Inject]
        protected ILocalizationService localizationService;

        public string TitleText { get { return titleText; } set { titleText = value; } }

        public string SubtitleText { get { return subtitleText; } set { subtitleText = value; } }

        public string ContentText { get { return contentText; } set { contentText = value; } }

        public Sprite IconSprite { get { return iconSprite; } set { iconSprite = value; } }

        public Color TitleColor { get { return titleColor; } set { titleColor = value; } }

        public void ShowPopup()
        {
            // The stored titleColor converts to a non-null Color?, so this overload always applies
            // the stored color.
            ShowPopup(titleText, subtitleText, contentText, titleColor, iconSprite);
        }

        /// <summary>
        /// A null titleColor keeps the title's current color. The icon is resized to the sprite's
        /// native size and hidden when no sprite is given. The popup is made visible last.
        /// </summary>
        public void ShowPopup(string title, string subtitle, string content = "", Color? titleColor = null, Sprite iconSprite = null)
        {
            if (localizationService != null)
            {
                this.title.text = localizationService.Get(title);
                this.subtitle.text = localizationService.Get(subtitle);
                this.content.text = localizationService.Get(content);
            }
            else
            {
                this.title.text = title;
                this.subtitle.text = subtitle;
                this.content.text = content;
            }

            if (titleColor != null)
            {
                this.title.color = (Color)titleColor;
            }

            icon.sprite = iconSprite;
            icon.SetNativeSize();
            icon.gameObject.SetActive(iconSprite != null);

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides the popup and drops the icon sprite; the next ShowPopup assigns it again.
        /// </summary>
        public void ClosePopup()
        {
            gameObject.SetActive(false);
            icon.sprite = null;
        }
    }
}
