namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// The Post-processing Stack helper that MaterialFactory calls.
    /// </summary>
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            Object.Destroy(obj);
        }
    }
}
