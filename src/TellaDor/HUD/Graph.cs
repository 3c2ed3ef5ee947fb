using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Gráfica de canales en el tiempo (telemetría del instructor): cada canal guarda sus puntos (tiempo, valor) de la
    /// ventana de tiempo visible y se dibuja con una línea dentro del rectángulo de la gráfica, escalado al rango de su
    /// eje Y (principal o secundario). En pausa no admite puntos nuevos.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Graph : MonoBehaviour
    {
        /// <summary>
        /// Segundos que abarca el eje X.
        /// </summary>
        public float timeWindow = 60f;

        /// <summary>
        /// Each point holds time in x and value in y.
        /// </summary>
        private class Channel
        {
            public bool secondYAxis;
            public bool visible = true;
            public readonly List<Vector2> points = new List<Vector2>();
            public LineRenderer line;
        }

        /// <summary>
        /// Channels are keyed by the caller's id; creating an existing id again replaces that
        /// channel and its points.
        /// </summary>
        private readonly Dictionary<int, Channel> _channels = new Dictionary<int, Channel>();
        private bool _playing = true;

        public void PlayGraph()
        {
            _playing = true;
        }

        public void PauseGraph()
        {
            _playing = false;
        }

        public void CreateChannel(int id, Color color, bool useSecondYaxis)
        {
            var lineObject = new GameObject("GraphChannel_" + id);
            lineObject.transform.SetParent(transform, false);
            var line = lineObject.AddComponent<LineRenderer>();
            // Each channel gets its own material, so setting one colour leaves the other channels
            // unchanged.
            line.material = new Material(Shader.Find("Sprites/Default"));
            line.material.color = color;
            // Positions are in the graph's local space, the same space as the rect read in
            // Refresh.
            line.useWorldSpace = false;
            line.positionCount = 0;

            _channels[id] = new Channel { secondYAxis = useSecondYaxis, line = line };
        }

        public void SetChannelVisible(int id, bool isVisible)
        {
            Channel channel;
            if (_channels.TryGetValue(id, out channel))
            {
                channel.visible = isVisible;
                // A hidden channel keeps collecting points but is left out of the axis ranges.
                channel.line.gameObject.SetActive(isVisible);
            }
        }

        public void AddPoint(int id, Vector2 point)
        {
            Channel channel;
            // While paused, or when the id is unknown, the point is dropped.
            if (!_playing || !_channels.TryGetValue(id, out channel))
            {
                return;
            }
            channel.points.Add(point);
            // Points older than one window before this point are dropped: with a 60 s window and x
            // = 100, every point with x < 40 goes.
            channel.points.RemoveAll(p => p.x < point.x - timeWindow);
        }

        /// <summary>
        /// Redibuja los canales visibles: X desde el punto más reciente hacia atrás la ventana de tiempo, Y al rango
        /// de los valores de los canales de su eje.
        /// </summary>
        public void Refresh()
        {
            // Ranges start inverted, so the first point of each axis sets both ends.
            float lastTime = float.MinValue;
            Vector2 mainRange = new Vector2(float.MaxValue, float.MinValue);
            Vector2 secondRange = mainRange;
            foreach (var channel in _channels.Values)
            {
                if (!channel.visible)
                {
                    continue;
                }
                foreach (var point in channel.points)
                {
                    // The X axis ends at the newest point of any visible channel.
                    lastTime = Mathf.Max(lastTime, point.x);
                    if (channel.secondYAxis)
                    {
                        secondRange = new Vector2(Mathf.Min(secondRange.x, point.y), Mathf.Max(secondRange.y, point.y));
                    }
                    else
                    {
                        mainRange = new Vector2(Mathf.Min(mainRange.x, point.y), Mathf.Max(mainRange.y, point.y));
                    }
                }
            }

            Rect rect = ((RectTransform)transform).rect;
            foreach (var channel in _channels.Values)
            {
                if (!channel.visible)
                {
                    continue;
                }
                Vector2 range = channel.secondYAxis ? secondRange : mainRange;
                float height = range.y - range.x;
                var positions = new Vector3[channel.points.Count];
                for (int i = 0; i < positions.Length; i++)
                {
                    Vector2 point = channel.points[i];
                    // Maps the span [lastTime − timeWindow, lastTime] onto the rect's width; with
                    // a 60 s window, lastTime 100 and a rect from −50 to 50, t = 70 lands at 0.
                    float x = MathUtils.Scale(point.x, lastTime - timeWindow, lastTime, rect.xMin, rect.xMax);
                    // When every value on an axis is equal, the height is 0, so the line is drawn
                    // along the middle instead of dividing by zero.
                    float y = height > 0f ? MathUtils.Scale(point.y, range.x, range.y, rect.yMin, rect.yMax) : (rect.yMin + rect.yMax) * 0.5f;
                    positions[i] = new Vector3(x, y, 0f);
                }
                channel.line.positionCount = positions.Length;
                channel.line.SetPositions(positions);
            }
        }
    }
}
