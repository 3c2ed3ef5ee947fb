/*
 * Draws an AnimationCurve as an interactive IMGUI graph and lets the user move a time cursor, add
 * and remove keys, and edit a key's value and tangents. ModifyCurve lays out the controls and the
 * graph on each GUI event and returns the edited curve. DrawGraph paints only on Repaint. Its
 * DrawKeys call selects the key whose time equals the cursor time exactly, and leaves index and
 * _pointSelected for the controls to use on later events. The graph assumes time runs from 0 to 1
 * and value from -1 to 1, and draws a value v at height v / 2 + 0.5.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class RuntimeCurveEditor
    {
        Material mat;
        public AnimationCurve curve;
        public bool addPoint = false;
        public bool removePoint = false;
        public bool jumpToPrevPoint = false;
        public bool jumpToNextPoint = false;
        public bool _pointSelected = false;
        int index = 0;

        public float tangent;
        public float time;
        public float value;

        /// <summary>
        /// Index of the key the value slider was last loaded for. A value of -1 makes the next
        /// selected key reload its value from the curve; lastIndexTangent does the same for the
        /// tangent slider.
        /// </summary>
        int lastIndexValue = -1;
        int lastIndexTangent = -1;

        GUIStyle style;

        public RuntimeCurveEditor(AnimationCurve _curve)
        {
            curve = _curve;
            // This built-in shader draws plain vertex colours, so the GL calls below can colour
            // lines with GL.Color without a texture.
            var shader = Shader.Find("Hidden/Internal-Colored");
            mat = new Material(shader);
        }

        /// <summary>
        /// Must run before ModifyCurve, which passes style to its tangent labels.
        /// </summary>
        public void Init()
        {
            style = new GUIStyle();
            style.alignment = TextAnchor.MiddleRight;
        }

        void AddPoint(float _time)
        {
            // The new key takes the curve's current value at that time, so adding it leaves the
            // curve's height there unchanged.
            curve.AddKey(_time, curve.Evaluate(_time));
            // Clearing the flag makes the Add Point toggle act as a one-shot button. The remove
            // and jump toggles are cleared the same way.
            addPoint = false;
            value = curve.Evaluate(_time);
        }

        void RemovePoint(int _index)
        {
            curve.RemoveKey(_index);
            // Clearing index and the selection makes the value and tangent blocks later in the
            // same ModifyCurve pass skip the removed key.
            lastIndexTangent = lastIndexValue = index = -1;
            _pointSelected = false;
            removePoint = false;
        }

        void DrawKeys()
        {
            // The selection is rebuilt from scratch on each repaint. A key counts as selected only
            // when the cursor time equals its time exactly, which JumpToPoint ensures by copying
            // the key's time.
            _pointSelected = false;
            index = -1;
            for (int i = 0; i < curve.length; i++)
            {
                Vector2 v = new Vector2(curve.keys[i].time, curve.keys[i].value);
                if (time != curve.keys[i].time)
                    DrawCircle(v, 0.015f, curvePointsColor);
                if (time == curve.keys[i].time)
                {
                    DrawCircle(v, 0.015f, selectedPoint);
                    _pointSelected = true;
                    index = i;
                }
            }
            // With nothing selected, the cached indices are set to -1, so the next selected key
            // loads its value and tangent from the curve.
            if (index == -1)
                lastIndexTangent = lastIndexValue = index;
        }

        public Color curvePointsColor = Color.red;
        public Color controlPosColor = Color.green;
        public Color selectedPoint = Color.blue;

        /// <summary>
        /// Must be called from IMGUI layout code such as OnGUI. The selection used by the toggles
        /// and sliders comes from the previous repaint's DrawKeys.
        /// </summary>
        public AnimationCurve ModifyCurve()
        {
            GUILayout.BeginHorizontal();
            jumpToPrevPoint = GUILayout.Toggle(jumpToPrevPoint, "Jump to previous point", GUILayout.Width(150));
            if (jumpToPrevPoint) JumpToPoint(-1);
            jumpToNextPoint = GUILayout.Toggle(jumpToNextPoint, "Jump to next point", GUILayout.Width(150));
            if (jumpToNextPoint) JumpToPoint(1);
            if (!_pointSelected)
            {
                addPoint = GUILayout.Toggle(addPoint, "Add Point", GUILayout.Width(150));
                if (addPoint) AddPoint(time);
            }
            else
            {
                removePoint = GUILayout.Toggle(removePoint, "Remove Point", GUILayout.Width(150));
                if (removePoint) RemovePoint(index);
            }
            GUILayout.EndHorizontal();

            GUILayout.Label("Speed/Value: ", GUILayout.Width(150));
            time = GUILayout.HorizontalSlider(time, 0, 1, GUILayout.Width(800));

            GUILayout.BeginHorizontal();
            if(_pointSelected)
            {
                // At the selected key's time the curve evaluates to that key's value, which seeds
                // the value slider.
                ChangeValue(curve.Evaluate(time));
            }
            else
            {
                GUILayout.Label(" ", GUILayout.Width(10));
            }
            GUI.enabled = true;
            DrawGraph();
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();

            if (_pointSelected)
            {
                GUILayout.Label("Edit Tangent: ", style, GUILayout.Width(150), GUILayout.Height(20));
                ChangeTangent(curve.keys[index].outTangent);
            }
            else
            {
                GUILayout.Label(" ", style, GUILayout.Width(150), GUILayout.Height(20));
            }
            GUILayout.EndHorizontal();
            return curve;
        }

        /// <summary>
        /// Drops the cached slider state and the selection, so the next pass reloads value and
        /// tangent from the curve instead of writing the old slider values over it.
        /// </summary>
        public void AllowOverwrite()
        {
            if (_pointSelected)
            {
                lastIndexValue = -1;
                lastIndexTangent = -1;
                _pointSelected = false;
            }
        }

        /// <summary>
        /// Moves index by mod and wraps around. From index -1 (no selection), a step of 1 gives key
        /// 0 and a step of -1 gives the last key.
        /// </summary>
        void JumpToPoint(int mod)
        {
            index += mod;
            index = index < 0 ? curve.length - 1 : index;
            index = index > curve.length - 1 ? 0 : index;

            // On an empty curve index ends at -1 and the cursor time stays where it was.
            if (curve.length > 0)
                time = curve.keys[index].time;
            jumpToNextPoint = false;
            jumpToPrevPoint = false;
        }

        void ChangeValue(float _value)
        {
            // The slider reloads from the curve only when the selected key changes. Otherwise it
            // keeps its own value, so the user's edit is not replaced by the curve each frame.
            if (index != lastIndexValue)
                value = _value;
            // The vertical slider runs from 1 at the top to -1 at the bottom, matching the value
            // range the graph shows.
            value = GUILayout.VerticalSlider(
                value, 1, -1, GUILayout.Height(400), GUILayout.Width(10));

            // keys returns a copy of the array, so the edited array must be assigned back for the
            // change to reach the curve.
            Keyframe[] keys = curve.keys;
            keys[index].value = value;
            curve.keys = keys;

            lastIndexValue = index;
        }

        void ChangeTangent(float _tangent)
        {
            if (index != lastIndexTangent)
                tangent = _tangent;
            // The slider runs from 10 at the left to -10 at the right. The same value is written
            // to both the in and out tangents, so the key stays smooth.
            tangent = GUILayout.HorizontalSlider(
                tangent, 10, -10, GUILayout.Width(150), GUILayout.Height(20));
            Keyframe[] keys = curve.keys;
            keys[index].outTangent = tangent;
            keys[index].inTangent = tangent;
            curve.keys = keys;

            lastIndexTangent = index;
        }

        void DrawGraph()
        {
            // The 780 by 400 rect is reserved on every event so the layout and repaint passes
            // agree, but it is drawn into only on Repaint.
            Rect r = GUILayoutUtility.GetRect(
                780, 400, GUILayout.Width(780), GUILayout.Height(400));
            r = Shrink(r, 0, 0);
            if (Event.current.type == EventType.Repaint)
            {
                Matrix4x4 m = GUI.matrix;
                // Moves the origin to the rect's bottom-left corner and scales by the width and
                // the negative height, so the unit square 0..1 maps onto the rect with y pointing
                // up.
                GUI.matrix = Matrix4x4.TRS(
                    new Vector3(r.x, r.yMax, 0), Quaternion.identity, new Vector3(1, 1, 1));
                GUIUtility.ScaleAroundPivot(new Vector2(r.width, -r.height), Vector2.zero);

                GL.PushMatrix();
                // Clears only depth and leaves the colour already on screen intact.
                GL.Clear(true, false, Color.black);
                // SetPass binds the material before any GL vertex is sent. The draw order puts the
                // background at the back and the keys on top.
                mat.SetPass(0);
                DrawBackground();
                DrawGrid();
                DrawCurve(curve, controlPosColor);
                DrawTreshold();
                DrawControl();
                DrawKeys();
                GL.PopMatrix();
                GUI.matrix = m;
            }
        }

        void DrawBackground()
        {
            GL.Begin(GL.QUADS);
            GL.Color(Color.black);
            GL.Vertex3(0f, 0f, 0f);
            GL.Vertex3(1f, 0f, 0f);
            GL.Vertex3(1f, 1f, 0f);
            GL.Vertex3(0f, 1f, 0f);
            GL.End();
        }

        void DrawGrid()
        {
            GL.Begin(GL.LINES);
            Color c = Color.white;
            c.a = 0.15f;
            GL.Color(c);
            // Ten vertical divisions of 0.1 in time and twenty horizontal ones. Because values
            // span 2 units over a height of 1, each horizontal step is 0.1 in value.
            int dx = 10;
            for (int i = 0; i <= dx; i++)
            {
                float x = (float)i / dx;
                GL.Vertex3(x, 0f, 0f);
                GL.Vertex3(x, 1f, 0f);
            }
            int dy = 20;
            for (int i = 0; i <= dy; i++)
            {
                float y = (float)i / dy;
                GL.Vertex3(0f, y, 0f);
                GL.Vertex3(1f, y, 0f);
                // The middle line at y = 0.5 marks value 0. It is drawn three times with 0.002
                // offsets so it looks thicker.
                if (i == dy / 2)
                {
                    GL.Vertex3(0f, y + 0.002f, 0f);
                    GL.Vertex3(1f, y + 0.002f, 0f);
                    GL.Vertex3(0f, y - 0.002f, 0f);
                    GL.Vertex3(1f, y - 0.002f, 0f);
                }
            }
            GL.End();
        }

        void DrawCurve(AnimationCurve curve, Color c)
        {
            float dx = 0.01f;
            GL.Begin(GL.LINE_STRIP);
            GL.Color(c);
            for (float i = 0; i <= 1f; i += dx)
            {
                float x = i;
                float y = curve.Evaluate(x);
                // Maps value -1 to 0, 0 to 0.5 and 1 to 1 in graph space.
                y = y / 2 + 0.5f;
                GL.Vertex3(x, y, 0);
            }
            GL.End();
        }

        void DrawTreshold()
        {
            GL.Begin(GL.LINES);
            GL.Color(Color.yellow);
            HorizontalLine(1);
            GL.Color(Color.blue);
            HorizontalLine(1);
            GL.End();
        }

        void DrawControl()
        {
            GL.Begin(GL.LINES);
            GL.Color(Color.white);
            HorizontalLine(time);
            GL.End();
            Vector2 _center = new Vector2(time, curve.Evaluate(time));
            Vector2 _2check = new Vector2(time, curve.Evaluate(time));
            DrawCircle(_center, 0.015f, curvePointsColor);
            DrawCircle(_2check, 0.015f, controlPosColor);
        }

        /// <summary>
        /// Draws a segment at constant x from y 0 to y 1, a vertical line in graph space.
        /// DrawControl uses it to mark the cursor time.
        /// </summary>
        void HorizontalLine(float x)
        {
            GL.Vertex3(x, 0f, 0f);
            GL.Vertex3(x, 1f, 0f);
        }

        void DrawCircle(Vector2 center, float r, Color c)
        {
            GL.Begin(GL.LINE_STRIP);
            GL.Color(c);
            // Applies the same value-to-height mapping as DrawCurve. The radius is in unit space,
            // so in the 780 by 400 rect it spans about 11.7 pixels across and 6 pixels up.
            center.y = center.y / 2 + 0.5f;
            int segments = 10;
            for (int i = 0; i <= segments; i++)
            {
                float angle = 2 * Mathf.PI * i / segments;
                float x = center.x + r * Mathf.Cos(angle);
                float y = center.y + r * Mathf.Sin(angle);
                GL.Vertex3(x, y, 0);
            }
            GL.End();
        }

        /// <summary>
        /// Trims half of each ratio from both sides; for example, width 780 with widthRatio 0.1
        /// loses 39 on each side. Ratios of 0 return the rect unchanged.
        /// </summary>
        Rect Shrink(Rect r, float widthRatio, float heightRatio)
        {
            float horizontal = r.width * widthRatio * 0.5f;
            r.xMin += horizontal;
            r.xMax -= horizontal;
            float vertical = r.height * heightRatio * 0.5f;
            r.yMin += vertical;
            r.yMax -= vertical;
            return r;
        }
    }
}
