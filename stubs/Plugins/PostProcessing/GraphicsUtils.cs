// Stand-in for the post-processing plug-in's GraphicsUtils: Destroy only, as MaterialFactory calls it.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj) => Object.Destroy(obj);
    }
}
