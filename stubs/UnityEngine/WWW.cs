// Stand-in for Unity's WWW: there is no network, so a request is done on the next frame with an
// empty error and a blank placeholder texture named after the url.
namespace UnityEngine
{
    public sealed class WWW
    {
        readonly string _url;
        readonly int startFrame;
        Texture2D _texture;

        public WWW(string url)
        {
            _url = url;
            startFrame = Engine.frameCount;
        }

        public bool isDone
        {
            get { return Engine.frameCount > startFrame; }
        }

        // Empty once done (there are no errors); null while still loading.
        public string error
        {
            get { return isDone ? "" : null; }
        }

        public Texture2D texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(8, 8);
                    _texture.name = _url;
                }
                return _texture;
            }
        }
    }
}
