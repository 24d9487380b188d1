// Stand-in for UnityEngine.UI's Button, Text and Image.
namespace UnityEngine.UI {
    public class Button : Behaviour { }

    public class Text : Behaviour {
        public string text = "";
    }

    public class Image : Behaviour {
        public Sprite sprite;
    }
}
