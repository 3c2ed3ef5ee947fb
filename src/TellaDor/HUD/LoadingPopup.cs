/*
 * Loading variant of the popup. It shows the title without localizing it, localizes only the
 * message, shows no buttons, and answers any callback at once with an empty string.
 */
using System;

using UnityEngine;

namespace TellaDor.HUD
{   
	public class LoadingPopup : SimplePopup
	{
		public override void Show(IPopupData data)
		{
			Show(data, null);
		}

		public override void Show(IPopupData data, Func<string, bool> callback)
		{
			if (ObjectUtil.IsNotNull(titleLabel))
			{
				titleLabel.text = data.title;
				HUDTools.SetActive(titleLabel.gameObject, !string.IsNullOrEmpty(data.title));
			}

			messageLabel.text = _localization.Get(data.message);

			if (callback != null)
			{
				callback(string.Empty);
			}

			CheckFontsAccordingResolution();
		}
    }
}
