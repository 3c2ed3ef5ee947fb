/*
 * Shows this object only when the product's OYD setting matches its own flag and hides it
 * otherwise.
 */
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

public class InterchangeablePiece : MonoBehaviour
{
    [SerializeField] bool _availableOYD = false;

    [Inject]
    void OnInject(IConfiguration configuration)
    {
        gameObject.SetActive(configuration.ProductModel.OYDEnabled == _availableOYD);
    }

}
