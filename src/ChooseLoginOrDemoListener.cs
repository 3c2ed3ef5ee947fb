using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// MONOBEHAVIOUR: Script to add in the login menu
/// Manage the menu behaves which options are available: login or demo
/// </summary>
public class ChooseLoginOrDemoListener : MonoBehaviour
{	
	public GameObject loginButton;
	public Image loginSprite;

	public GameObject demoButton;
	public Image demoSprite;

	/// <summary>
	/// Change elements color when over or selected
	/// </summary>
	void HandleOnHover(GameObject go, bool state)
	{
		// The hovered button's sprite goes fully opaque and the other drops to half alpha; only
		// alpha changes, RGB is kept.
		if (go == loginButton)
		{
			Color c = loginSprite.color;
			c.a = 1.0f;
			loginSprite.color = c;
			
			c = demoSprite.color;
			c.a = 0.5f;
			demoSprite.color = c;
		}
		else if (go == demoButton)
		{
			Color c = demoSprite.color;
			c.a = 1.0f;
			demoSprite.color = c;

			c = loginSprite.color;
			c.a = 0.5f;
			loginSprite.color = c;
		}
		else
		{
			// Any other object, including null, dims both sprites to half alpha.
			Color c = demoSprite.color;
			c.a = 0.5f;
			demoSprite.color = c;

			c = loginSprite.color;
			c.a = 0.5f;
			loginSprite.color = c;
		}
	}

	void OnEnable()
	{
		// Runs on every enable, so navigation always restarts on the login button.
		EventSystem.current.SetSelectedGameObject(loginButton);
	}

	void OnDisable()
	{
	}
}
