/*
 * Fades the attached UISprite in and out by setting its alpha from a curve sampled over elapsed
 * time divided by m_time, then loads the mainMenu scene once that time has passed.
 */
using UnityEngine;

public class Splash : MonoBehaviour 
{

	[SerializeField]
	private float m_time = 5.0f;

	[SerializeField]
	private AnimationCurve m_curve = new AnimationCurve(
		new Keyframe(0, 0), 
		new Keyframe(0.5f, 1), 
		new Keyframe(1, 0));


	private UISprite m_sprite;

	private Color m_color;

	private float m_totalTime = 0.0f;

	// Use this for initialization
	void Awake () 
	{
		m_sprite = GetComponent<UISprite>();

		m_color = m_sprite.color;
		m_color.a = 0;

		m_sprite.color = m_color;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_totalTime += Time.deltaTime;

		// With the defaults, at 2.5 s the ratio is 0.5 and alpha peaks at 1.
		m_color.a = m_curve.Evaluate(m_totalTime / m_time);

		m_sprite.color = m_color;

		if (m_totalTime >= m_time) 
		{
			Application.LoadLevel("mainMenu");
		}
	}
}
