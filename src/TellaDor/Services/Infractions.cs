using System.Collections.Generic;
using TellaDor.Services.Infraction;
using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Event of Infraction
    /// </summary>
    public class Infractions : MonoBehaviour {

        /// <summary> Lista das infrações habilitadas </summary>
        private List<InfractionId> _infractionsList;

        /// <summary> Contador de tipos de infração </summary> 
        private int infractionsTypeCount;

        /// <summary>
        /// Método para inicializar a lista de infrações
        /// </summary>
        public void Initialize()
        {
            // Must run before AddInfractionEnabled or InfractionsEnabled, which throw on the null
            // list until then. Calling it again discards earlier entries.
            _infractionsList = new List<InfractionId>();
            
        }

        /// <summary>
        /// Quantidade de tipos de infração; qualquer atribuição incrementa o contador
        /// </summary>
        public int InfractionsTypeCount
        {
            get { return infractionsTypeCount;}
            set { infractionsTypeCount ++;}
        }

        /// <summary>
        /// Retorna as infrações habilitadas
        /// </summary>
        public InfractionId[] InfractionsEnabled
        {
            // Returns a copy, so changes to the array do not reach the list.
            get { return _infractionsList.ToArray(); }
        }

        public void AddInfractionEnabled(InfractionId infractionId)
        {
            // Duplicates are not filtered.
            _infractionsList.Add(infractionId);
        }

        /// <summary> Limpando os dados </summary>
        void OnDestroy()
        {
            _infractionsList.Clear();
            // After destruction the list is null, so any further access throws.
            _infractionsList = null;
        }
    }
}
