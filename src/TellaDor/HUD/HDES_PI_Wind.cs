/*
 * Holds two groups of four Selectables, one for wind level from none to high and one for front,
 * back, left or right direction, plus a RectTransform for the direction graphic.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    ///     Panel con los indicadores del viento
    /// </summary>
    public class HDES_PI_Wind : AbstractHComponentDescriptor
    {
		public Selectable NoneLevelSelectable;
		public Selectable LowLevelSelectable;
		public Selectable ModerateLevelSelectable;
		public Selectable HighLevelSelectable;

		public Selectable FrontDirectionSelectable;
		public Selectable BackDirectionSelectable;
		public Selectable LeftDirectionSelectable;
		public Selectable RightDirectionSelectable;

		public RectTransform WindDirectionRectTransform;
    }
}
