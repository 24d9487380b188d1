// Stand-ins for 2D Toolkit's tk2dSprite and tk2dButton and the Android plugin's CEvent: the members the game sets.
public class tk2dSprite : UnityEngine.Component {
    public int spriteId;
}

public class tk2dButton : UnityEngine.Component {
    public string messageName = "";
}

public class CEvent { }
