// Stand-in for UnityEngine.RenderSettings (Unity engine): keeps the scene's render settings, renders nothing.
namespace UnityEngine
{
    public sealed class RenderSettings : Object
    {
        static Material _skybox;

        /// <summary>The scene's sky material; a blank one until another is set.</summary>
        public static Material skybox
        {
            get
            {
                if (_skybox == null)
                {
                    _skybox = new Material(Shader.Find("Skybox/Procedural"));
                    _skybox.name = "Default-Skybox";
                }
                return _skybox;
            }
            set { _skybox = value; }
        }
    }
}
