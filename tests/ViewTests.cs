/*
 * Tests the view layer: elements that write values onto label, sprite, button and collider
 * components, name-keyed view models and their merge, renderer groups bound to a model, button
 * activation, scroll view layout and event slots. Tests that build GameObjects call Host.Reset
 * first. Reflection helpers read the private fields m_key and m_listeners.
 */
using System.Collections;
using System.Reflection;
using UnityEngine;
using view;
using Xunit;

public class ViewTests
{
    [Fact]
    public void ViewElementsSetTheirWidgets()
    {
        // One GameObject carries a label, two sprites, a button and a collider, so each element
        // finds the widget it sets. The second sprite takes the extended bar's second fill.
        Host.Reset();
        GameObject go = new GameObject("Widget");
        UILabel label = go.AddComponent<UILabel>();
        UISprite sprite = go.AddComponent<UISprite>();
        UISprite back = go.AddComponent<UISprite>();
        UIButton button = go.AddComponent<UIButton>();
        Collider collider = go.AddComponent<Collider>();

        new TextViewElement(7).Apply(go);
        new SpriteViewElement(3).Apply(go);
        new ColorViewElement(new Color(1, 0, 0)).Apply(go);
        Assert.Equal("7", label.text);
        Assert.Equal("3", sprite.spriteName);
        Assert.Equal(new Color(1, 0, 0), label.color);

        // Fill is clamped to 0..1: 1.5 becomes 1 and -0.5 becomes 0.
        new ProgressBarElement(1.5f).Apply(go);
        Assert.Equal(1f, sprite.fillAmount);
        new ProgressBarElement(-0.5f).Apply(go);
        Assert.Equal(0f, sprite.fillAmount);
        new ProgressBarElement(0.4f).Apply(go);
        Assert.Equal(0.4f, sprite.fillAmount);
        new ProgressBarExtendedElement(0.25f, 0.75f).Apply(go);
        Assert.Equal(0.25f, sprite.fillAmount);
        Assert.Equal(0.75f, back.fillAmount);

        // Disabling turns off the button and collider and hides the label with alpha 0. Enabling
        // reverses all three.
        new EnableDisableElement(false).Apply(go);
        Assert.False(button.enabled);
        Assert.False(collider.enabled);
        Assert.Equal(0f, label.alpha);
        new EnableDisableElement(true).Apply(go);
        Assert.True(button.enabled);
        Assert.True(collider.enabled);
        Assert.Equal(1f, label.alpha);
    }

    [Fact]
    public void GenericViewModelIgnoresKeyCaseAndSignalsChanges()
    {
        Host.Reset();
        GenericViewModel model = new GenericViewModel();
        int changes = 0;
        model.OnModelChanged.Register(CListeners.Make(() => changes++));

        // One AddText raises one change. Lookup with "questname" finds "QuestName", and a missing
        // key returns false.
        model.AddText("QuestName", "Dragon");

        Assert.Equal(1, changes);
        Assert.Equal("Dragon", Text(model, "questname"));
        Assert.False(model.GetElement("QuestDesc", out _));
    }

    [Fact]
    public void MergedViewModelPrefersSecondAndRelaysChangesOfBoth()
    {
        Host.Reset();
        GenericViewModel first = new GenericViewModel();
        GenericViewModel second = new GenericViewModel();
        first.AddText("name", "first");
        first.AddText("onlyFirst", "kept");
        second.AddText("name", "second");
        // In the merge, the second model wins on a shared key and keys only in the first are kept.
        // Changes to either source raise the merged event.
        IViewModel merged = first.Merge(second);
        int changes = 0;
        merged.OnModelChanged.Register(CListeners.Make(() => changes++));

        Assert.Equal("second", Text(merged, "name"));
        Assert.Equal("kept", Text(merged, "onlyFirst"));
        first.AddText("a", "1");
        second.AddText("b", "2");
        Assert.Equal(2, changes);
    }

    [Fact]
    public void RendererGroupFollowsOnlyItsCurrentModelWhileItLives()
    {
        Host.Reset();
        GameObject go = new GameObject("Group");
        UnityModelRendererGroup group = go.AddComponent<UnityModelRendererGroup>();
        // Both renderers use key "name". The inactive one is left untouched by SetModel, so its
        // text stays "".
        UILabel shown = Renderer(go, "name");
        UILabel hidden = Renderer(go, "name");
        hidden.gameObject.SetActive(false);
        GenericViewModel first = new GenericViewModel();
        first.AddText("name", "A");

        group.SetModel(first);
        Assert.Equal("A", shown.text);
        Assert.Equal("", hidden.text);
        first.AddText("name", "B");
        Assert.Equal("B", shown.text);

        GenericViewModel second = new GenericViewModel();
        second.AddText("name", "C");
        // Switching models unregisters the group from the first model, so later edits there no
        // longer reach the label.
        group.SetModel(second);
        first.AddText("name", "X");
        Assert.Equal("C", shown.text);
        Assert.Equal(0, Listeners(first.OnModelChanged));

        Object.Destroy(go);
        // Step(0) lets the destruction take effect. After that the group has dropped its listener
        // on the second model too.
        Host.Step(0);
        second.AddText("name", "Y");
        Assert.Equal("C", shown.text);
        Assert.Equal(0, Listeners(second.OnModelChanged));
    }

    [Fact]
    public void ButtonActivateSetsTargetToState()
    {
        Host.Reset();
        GameObject target = new GameObject("Target");
        GameObject go = new GameObject("Close");
        UIButtonActivate activate = go.AddComponent<UIButtonActivate>();
        activate.target = target;
        activate.state = false;

        // Each OnClick sets the target's active flag to the current state value.
        go.SendMessage("OnClick");
        Assert.False(target.activeSelf);
        activate.state = true;
        go.SendMessage("OnClick");
        Assert.True(target.activeSelf);
    }

    [Fact]
    public void ScrollViewLaysElementsSideBySide()
    {
        Host.Reset();
        GameObject go = new GameObject("Scroll");
        ScrollView scroll = go.AddComponent<ScrollView>();
        UIPanel panel = go.GetComponent<UIPanel>();
        // The view is 300 wide and each element 100 wide, so the third spans 200/300 to 300/300.
        // The test expects a top anchor of 0.5 with height 50 in a 100-tall view.
        panel.viewSize = new Vector2(300, 100);
        UIWidget third = null;
        for (int i = 0; i < 3; i++)
        {
            third = new GameObject("Element" + i).AddComponent<UISprite>();
            third.width = 100;
            third.height = 50;
            scroll.AddElement(third);
        }

        Assert.Equal(2f / 3f, third.leftAnchor.relative, 3);
        Assert.Equal(1f, third.rightAnchor.relative, 3);
        Assert.Equal(0.5f, third.topAnchor.relative, 3);
        Assert.Same(panel.transform, third.transform.parent);
        foreach (UIRect.AnchorPoint anchor in new[] { third.leftAnchor, third.rightAnchor, third.topAnchor, third.bottomAnchor })
        {
            Assert.Same(panel.transform, anchor.target);
        }
    }

    [Fact]
    public void EventSlotCallsNewestFirstAndDropsInvalidListeners()
    {
        // Listeners run newest first, giving "CBA". Once B's check returns false it is skipped and
        // dropped, so the second trigger adds only "CA" and the third runs no further check.
        CEventSlot slot = new CEventSlot();
        string calls = "";
        bool valid = true;
        int checks = 0;
        slot.Register(CListeners.Make(() => calls += "A"));
        slot.Register(new CDelegateEventListener(() => calls += "B", () => { checks++; return valid; }));
        slot.Register(CListeners.Make(() => calls += "C"));

        slot.Trigger();
        Assert.Equal("CBA", calls);
        valid = false;
        slot.Trigger();
        Assert.Equal("CBACA", calls);
        int checksWhenDropped = checks;
        slot.Trigger();
        Assert.Equal(checksWhenDropped, checks);
    }

    [Fact]
    public void TypedSlotPassesValueThenCallsPlainListeners()
    {
        // Typed listeners run before plain ones, whatever the registration order.
        CEventSlot<int> slot = new CEventSlot<int>();
        string calls = "";
        slot.Register(CListeners.Make(() => calls += "plain "));
        slot.Register(CListeners.Make<int>(v => calls += "typed" + v + " "));

        slot.Trigger(7);

        Assert.Equal("typed7 plain ", calls);
    }

    /// <summary>
    /// Renders the element on a fresh label and asserts the key exists.
    /// </summary>
    private static string Text(IViewModel model, string key)
    {
        GameObject go = new GameObject("Text");
        UILabel label = go.AddComponent<UILabel>();
        Assert.True(model.GetElement(key, out IViewElement element));
        element.Apply(go);
        return label.text;
    }

    /// <summary>
    /// Sets the private m_key by reflection. The child sits under the parent so the group can find
    /// it, and the label is added after the renderer.
    /// </summary>
    private static UILabel Renderer(GameObject parent, string key)
    {
        GameObject child = new GameObject(key);
        child.transform.parent = parent.transform;
        UnityModelRenderer renderer = child.AddComponent<UnityModelRenderer>();
        typeof(UnityModelRenderer).GetField("m_key", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(renderer, key);
        return child.AddComponent<UILabel>();
    }

    /// <summary>
    /// Counts the slot's registered listeners by reading its private m_listeners list.
    /// </summary>
    private static int Listeners(IEventRegister slot)
    {
        return ((IList)slot.GetType().GetField("m_listeners", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(slot)).Count;
    }
}
