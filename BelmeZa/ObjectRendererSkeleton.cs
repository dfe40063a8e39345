using System.IO;
using log4net.ObjectRenderer;

namespace BelmeZa
{
    /// <summary>
    /// Base of the log4net renderers: an object that ValidateRenderedType accepts is rendered by
    /// DoRenderObject, any other one by log4net's default renderer.
    /// </summary>
    public abstract class ObjectRendererSkeleton : IObjectRenderer
    {
        public void RenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter)
        {
            if (ValidateRenderedType(aObj))
            {
                DoRenderObject(aRendererMap, aObj, aWriter);
            }
            else
            {
                RendererMap.DefaultRenderer.RenderObject(aRendererMap, aObj, aWriter);
            }
        }

        protected abstract bool ValidateRenderedType(object aObj);

        protected abstract void DoRenderObject(RendererMap aRendererMap, object aObj, TextWriter aWriter);
    }
}
