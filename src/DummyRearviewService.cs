using System;
using System.Collections.Generic;
using UnityEngine;
using TellaDor;
using TellaDor.Services;
using static TellaDor.Services.IRearviewService;

/// <summary>
/// Implements IRearviewService with no mirrors. Queries return null or false, and the switch and
/// add methods do nothing.
/// </summary>
public class DummyRearviewService : AbstractService, IRearviewService
{
    #region IService Implementation

    public override event ServiceReady OnServiceReady;

    public override event ServiceInitializationFailed OnServiceFailed;

    public DummyRearviewService(ServiceHelper serviceHelper) : base(serviceHelper)
    {
    }

    #endregion

    #region ISceneService Implementation

    /// <summary>
    /// Inicializa el servicio poniendo primera vez
    /// </summary>
    /// <param name="exerciseConfiguration"></param>
    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        // Readiness comes from scene initialization, not construction, so OnServiceReady fires
        // once per InitializeInScene call.
        IsServiceReady = true;
        // Si se ha subscrito recibo la llamada.
        OnServiceReady?.Invoke(this);
    }

    /// <summary>
    /// Metodo que se invoca en la finalizacion de la escena.
    /// </summary>
    public void FinalizeInScene()
    {
    }

    /// <summary>
    /// Eim Metodo que se invoca cuando el ejercicio se ha acabado
    /// </summary>
    public void OnExerciseEndInScene()
    {
        // Ending the exercise clears readiness until the next InitializeInScene sets it again.
        IsServiceReady = false;
    }

    #endregion

    #region IRearviewService Implementation

    /// <summary>
    /// Neither switch event is ever raised by this class.
    /// </summary>
    public event Action<bool> OnRightSwitched;

    public event Action<bool> OnLeftSwitched;

    /// <summary>
    /// Añade un espejo a la escena actual
    /// </summary>
    /// <param name="rearviewDescriptor">Descriptor con informaci?n del espejo a a?adir</param>
    public void AddRearview(RearviewDescriptor rearviewDescriptor)
    {
    }

    /// <summary>
    /// Devuelve la configuración por defecto de los espejos
    /// </summary>
    /// <returns>Configuración por defecto de los espejos</returns>
    public RearviewConfiguration GetConfigurations()
    {
        // Callers receive null and must handle a missing configuration.
        return null;
    }

    /// <summary>
    /// Activa o desactiva los espejos izquierdos
    /// </summary>
    /// <param name="on"><c>True</c> para activar los espejos izquierdos</param>
    /// <see cref="SwitchRightRearviews"/>
    public void SwitchLeftRearviews(bool on)
    {
    }

    /// <summary>
    /// Activa o desactiva los espejos derechos
    /// </summary>
    /// <param name="on"><c>True</c> para activar los espejos derechos</param>
    /// <see cref="SwitchLeftRearviews"/>
    public void SwitchRightRearviews(bool on)
    {
    }

    /// <summary>
    /// Devuelve un listado con las c?maras de los espejos
    /// </summary>
    /// <returns></returns>
    public List<Camera> GetRearviewCameras()
    {
        // Returns null, not an empty list, so callers that iterate must check for null first.
        return null;
    }
    public void Dispose()
    {
        
    }

    public void Tick()
    {
    }

    public void RandomizeMirrorsRegulation()
    {
    }

    public bool CheckMirrorsRegulation()
    {
        // Always reports the mirror regulation as not passing.
        return false;
    }

    #endregion
}
