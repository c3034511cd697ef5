// Stand-in for UnityEngine.Renderer, MeshRenderer, Camera, Animation and TextAnchor: components that would
// draw; here they only keep the settings the game gives them. Part of a plain engine stand-in that
// draws nothing.
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Draws its object with a material.
    /// </summary>
    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// A view of the scene.
    /// </summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor { get; set; }

        /// <summary>
        /// The enabled cameras on active objects of the scene.
        /// </summary>
        public static Camera[] allCameras
        {
            get
            {
                return Engine.Objects.Where(x => x.activeInHierarchy).SelectMany(x => x.Components)
                    .OfType<Camera>().Where(x => x.enabled).ToArray();
            }
        }
    }

    /// <summary>
    /// Legacy animation component; the game only names the type.
    /// </summary>
    public class Animation : Behaviour
    {
    }

    /// <summary>
    /// Where a text is anchored; a text mesh only keeps it.
    /// </summary>
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight,
    }
}
