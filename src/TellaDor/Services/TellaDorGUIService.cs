using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Factories;
using System;
using TellaDor.Managers;
using TellaDor.ui;


namespace TellaDor.Services
{
    /// <summary>
    /// Serviço responsável por controlar a aplicação, fluxograma, máquina de estados, ui subordinada
    /// </summary>
    public abstract class TellaDorGUIService : AbstractStateMachineGUIService
    {
        /// <summary> Color referente ao azul padrão da referência </summary>
        public static Color DefaultBlue = new Color(0f, 0.67058825f, 1f, 1f);

        /// <summary>
        /// Filled by Zenject injection, so it is not available in the constructor.
        /// </summary>
        [Inject]
        protected IPOFactory _poFactory;

        /// <summary> Estado diferente para cada tipo de hardware </summary>
        public abstract string GetSplashScreenName();

        /// <summary> Evento declarado por herança </summary>
        public override event ServiceReady OnServiceReady;

        /// <summary> Evento declarado por herança </summary>
        public override event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// Callback de inicialização seta o _IsServiceReady como true, para assumir que o serviço está pronto
        /// </summary>
        /// <param name="result">Resultado da inicialização do serviço</param>
        protected override void InitializationCallback(bool result, int groupCode, int errorCode, string resultMessage)
        {
            if (result)
            {
                // Set before OnServiceReady is raised so that handlers already see the service as
                // ready.
                _IsServiceReady = true;

                if (OnServiceReady != null)
                    OnServiceReady(this);
            }
            else
            {
                // On failure the ready flag is left as it was, and only the failure event fires.
                if (OnServiceFailed != null)
                    OnServiceFailed(this, groupCode, errorCode, resultMessage);
            }
        }

        /// <summary>
        /// Fornece o Objeto GameObject inicializado no bootstrap da classe filha
        /// </summary>
        /// <returns> O objeto GameObject inicializado no bootstrap da classe filha</returns>
        public override GameObject GetUIRoot()
        {
            // The service's own GameObject serves as the UI root.
            return gameObject;
        }

        /// <summary>
        /// Trigga os eventos de estado do node que estão inscritos no evento de menssagem do eventHub
        /// </summary>
        /// <param name="guiMessage">A menssagem da referência, responsável por indicar qual o sistema subordinado notificou o evento</param> 
        public override void NotifyEventMessage(IGUIServiceMessage guiMessage)
        {
            _eventHUB.Publish<IGUIServiceMessage>(guiMessage);
        }

        /// <summary>
        /// para uma finalização do sistema de acordo com as necessidades do serviço da referência. 
        /// </summary>
        protected override void OnDisable()
        {
            // Liberando todas as sprites da memória
            Resources.UnloadUnusedAssets();

            // Runs on every disable, not only on teardown. A forced full collection blocks the
            // main thread while it runs.
            GC.Collect();
        }

        /// <summary>
        /// Método para finalizar referências ao serviço para não ter vazamento de memória
        /// </summary>
        public override void Dispose()
        {}


        /// <summary>
        /// Cria a splash screen
        /// </summary>
        /// <param name="logoTex">Logo Texture</param>
        public void CreateSplashScreen(Sprite logoTex)
        {
            ChangeScreen(GetSplashScreenName());
        }

        public void SetMonitorsLogo(Sprite logoTex)
        {
            foreach (HUDMonitor h in Monitors)
            {
                // The main monitor is skipped and keeps its own logo. Every other monitor gets
                // logoTex.
                if (m_MainMonitor != h)
                {
                    h.setLogo(logoTex);
                }
            }
        }

        public void GetLogo()
        {
        }
    }
}
