/*
 * An asset holding one ScenesDataModifier per scenery, stored in a serializable dictionary that
 * compares keys by scenery through ScenesDataKey.EqualityComparer. Every lookup builds a new key
 * object, which finds existing entries only because of that comparer. GetSetting turns a scenery
 * name into the enum and asks the matching modifier for a setting of the requested type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable, CreateAssetMenu(fileName = "ScenesDataSetting.asset", menuName = "ScenesData Setting", order = 2000)]
    public class ScenesDataSetting : ScriptableObject
    {
        [Serializable]
        public class SerializeDictionaryScenesData : Assets.tellador.CommonTools.Utils.SerializeDictionary<ScenesDataKey, ScenesDataModifier>
        {
            public SerializeDictionaryScenesData() : base(new ScenesDataKey.EqualityComparer()) { }
        }

        [SerializeField] private SerializeDictionaryScenesData _setting = new SerializeDictionaryScenesData();

        public ScenesDataSetting()
        {
            // Casts each index from 0 to the name count minus one to the enum. This covers every
            // scenery only when the enum's values run from 0 without gaps, and it seeds only new
            // assets, because serialized data replaces the dictionary afterwards.
            for (int i = 0; i < Enum.GetNames(typeof(SceneryParams.TScenery)).Length; i++)
            {
                SceneryParams.TScenery scenery = (SceneryParams.TScenery)i;
                Add(scenery);
            }
        }

        public Assets.tellador.CommonTools.Utils.SerializeDictionary<ScenesDataKey, ScenesDataModifier> Setting => _setting;

        public void Add(SceneryParams.TScenery scenery)
        {
            ScenesDataKey key = new ScenesDataKey(scenery);

            // Skips sceneries already present, so calling Add twice keeps the first modifier.
            if (!Setting.ContainsKey(key))
            {
                Setting.Add(key, new ScenesDataModifier());
            }
        }

        public void Remove(SceneryParams.TScenery scenery)
        {
            ScenesDataKey key = new ScenesDataKey(scenery);

            if (Setting.ContainsKey(key))
            {
                Setting.Remove(key);
            }
        }

        /// <summary>
        /// Enum.Parse throws for a name that is not a scenery; a known scenery with no entry
        /// returns null.
        /// </summary>
        public T GetSetting<T>(string scenery) where T : ScriptableObject
        {
            ScenesDataKey key = new ScenesDataKey((SceneryParams.TScenery)Enum.Parse(typeof(SceneryParams.TScenery), scenery));

            if (Setting.TryGetValue(key, out ScenesDataModifier scenesDataModifier))
            {
                return scenesDataModifier.GetScenerySetting<T>();
            }

            return null;
        }
    }
}
