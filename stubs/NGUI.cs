// Stand-in for the NGUI UI kit: the widgets, buttons and helpers the game's scripts use, without
// drawing anything. A click reaches a button through GameObject.SendMessage("OnClick").
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    [SerializeField]
    private Color mColor = Color.white;

    public Color color { get { return mColor; } set { mColor = value; } }

    public float alpha
    {
        get { return mColor.a; }
        set { mColor.a = value; }
    }

    public int width = 100;
    public int height = 100;
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>A disabled button takes no click.</summary>
    private void OnClick()
    {
        if (enabled)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private Callback m_callback;

    public EventDelegate(Callback callback)
    {
        m_callback = callback;
    }

    public void Execute()
    {
        m_callback();
    }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        list.Add(new EventDelegate(callback));
    }

    /// <summary>Delegates added while the list runs are run too.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            list[i].Execute();
        }
    }
}

public class UIPopupList : MonoBehaviour
{
    /// <summary>The list whose onChange is running.</summary>
    public static UIPopupList current;

    public List<string> items = new List<string>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    /// <summary>Label that shows the chosen item, if any.</summary>
    public UILabel textLabel;

    [SerializeField]
    private string mSelectedItem;

    public string value
    {
        get { return mSelectedItem; }
        // The label and onChange follow even when the item is unchanged; NGUI's list does nothing
        // in that case.
        set
        {
            mSelectedItem = value;
            if (textLabel != null)
            {
                textLabel.text = value;
            }
            UIPopupList previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class Localization : MonoBehaviour
{
    public static Localization instance;

    public TextAsset[] languages;

    [SerializeField]
    private string mLanguage;

    public string currentLanguage { get { return mLanguage; } set { mLanguage = value; } }

    private void Awake()
    {
        instance = this;
    }
}

public class UIRoot : MonoBehaviour
{
}

public class UIDrawCall
{
    public enum Clipping
    {
        None,
        SoftClip,
    }
}

public class UIPanel : UIRect
{
    public UIDrawCall.Clipping clipping;

    /// <summary>Size of the panel's view.</summary>
    public Vector2 viewSize = new Vector2(300, 100);

    public Vector2 GetViewSize()
    {
        return viewSize;
    }
}

public static class NGUIMath
{
    /// <summary>The bounds of the widget on the transform.</summary>
    public static Bounds CalculateAbsoluteWidgetBounds(Transform trans)
    {
        // Only the widget on this transform counts, unscaled, around its position; NGUI's version
        // also combines the widgets of its children.
        UIWidget widget = trans.GetComponent<UIWidget>();
        return new Bounds(trans.position, new Vector3(widget.width, widget.height, 0));
    }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    /// <summary>Instantiates the prefab and puts the copy under the parent.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
        // The copy keeps its own position; NGUI's AddChild also resets local position, rotation
        // and scale and gives the copy the parent's layer.
        go.transform.parent = parent.transform;
        return go;
    }
}
