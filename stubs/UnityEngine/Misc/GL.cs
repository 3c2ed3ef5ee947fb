// Stand-in for UnityEngine.GL (Unity engine): immediate-mode drawing of lines and quads for the editor-like
// debug windows. There is no renderer here: the calls draw nothing.
namespace UnityEngine
{
    public static class GL
    {
        public const int LINES = 1;
        public const int LINE_STRIP = 2;
        public const int QUADS = 7;

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }

        public static void Color(Color c)
        {
        }

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }
    }
}
