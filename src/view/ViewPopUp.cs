/*
 * Base class for pop-up views: on Awake it runs the subclass's OnOpened hook, zeroes the UIWidget
 * alpha and starts a coroutine that fades it in along a curve. A logical pop-up passed through
 * SetPopUp is kept for subclasses. Close raises OnClosed, plays a close sound and destroys the
 * object, but only while the application is playing.
 */
using controller;
using UnityEngine;

namespace view
{
    // ReSharper disable once InconsistentNaming
    public abstract class ViewPopUp : UnityModelRendererGroup
    {
        /// <summary>
        /// Maps fade progress in the 0 to 1 range to alpha; the default eases in and out from 0 to
        /// 1.
        /// </summary>
        [SerializeField]
        private AnimationCurve m_fadeCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

        /// <summary>
        /// Progress gained per second, so at 5 a full fade lasts about 0.2 seconds.
        /// </summary>
        [SerializeField]
        private float m_fadeSpeed = 5;

        protected ILogicalPopUp LogicalPopUp { get; private set; }

        public abstract IScreenEventHandler GetScreenEventHandler();

        /// <summary>
        /// Backing slot for OnClosed, raised only from Close.
        /// </summary>
        CEventSlot m_onClosed = new CEventSlot();

        void Awake()
        {
            OnOpened();
            var w = GetComponent<UIWidget>();
            // Zeroed at once so the pop-up does not show at full opacity before the coroutine's
            // first step.
            w.alpha = 0;
            StartCoroutine(Fade(1, false));
        }

        protected abstract void OnOpened();

        /// <summary>
        /// A positive direction starts at 0 and fades in; a negative one starts at 1 and fades out.
        /// </summary>
        private System.Collections.IEnumerator Fade(float direction, bool destroy)
        {
            var time = direction < 0 ? 1f : 0f;
            var w = GetComponent<UIWidget>();
            // For these two end-of-frame waits, the alpha set by Awake stays in place; the raw
            // start value is then applied without the curve.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            w.alpha = time;

            for (;;)
            {
                // Example: direction 1, speed 5 and deltaTime 0.016 add 0.08 per frame, so
                // progress passes 1 after 13 frames.
                time += Time.deltaTime * direction * m_fadeSpeed;
                w.alpha = m_fadeCurve.Evaluate(time);

                // The check runs after the alpha is set, so the last alpha is the curve evaluated
                // just past 0 or 1, since progress is not clamped.
                if (time <= 0 || time >= 1) break;

                yield return new WaitForEndOfFrame();
            }

            // The object is removed only when the fade was started with destroy set, and only
            // after the fade finishes.
            if (destroy) Destroy(gameObject);
        }

        public void SetPopUp(ILogicalPopUp popUp)
        {
            LogicalPopUp = popUp;
        }

        public IEventRegister OnClosed { get {return m_onClosed; } }

        protected void Close()
        {
            // Outside play mode Close does nothing: no event, no sound and no destroy.
            if (Application.isPlaying)
            {
                // Listeners run before Destroy is requested, and Unity destroys the object only at
                // the end of the frame, so they can still read it.
                m_onClosed.Trigger();  
                SoundFxs.GetInstance().CloseClicked();
                Destroy(gameObject);
            }
        }
    }
}
