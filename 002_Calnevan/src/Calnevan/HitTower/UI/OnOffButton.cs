/*
 * Drives an NGUI scroll-bar switch whose scroll value 1 means on and any other value means off.
 * Awake caches the background sprite and scroll bar on this object, plus the button and sprite on
 * the Foreground child and the label on the Label child. Every later member depends on those
 * children being found. OnScrollChange restyles the label and sprites to match the value and then
 * raises ValueChanged.
 */
using UnityEngine;
using Calnevan.Ui;
using Calnevan.Events;
using System;

namespace Calnevan.HitTower.UI
{
	public class OnOffButton : UIComponent {

		private UIButton m_Button;
		private UISprite m_ButtonSprite;
		private UISprite m_Background;
		private UIScrollBar m_ScrollBar;
		private UILabel m_Label;

		public EventDispatcher.EventHandler ValueChanged;

		private Vector3 LABEL_OFF_POSITION = new Vector3(35, 0, 0);
		private Vector3 LABEL_ON_POSITION = new Vector3(-35, 0, 0);

		void Awake ()
		{
			m_Button = GetChildGameObject ("Foreground").GetComponent<UIButton>();
			m_ButtonSprite = GetChildGameObject ("Foreground").GetComponent<UISprite>();
			m_Background = GetComponent<UISprite>();
			m_ScrollBar = GetComponent<UIScrollBar>();
			m_Label = GetChildGameObject ("Label").GetComponent<UILabel>();
		}

		// Update is called once per frame
		void Update () {}

		public bool IsOn {
			get {
				// The comparison is exact, so a mid-drag value such as 0.5 reads as off.
				return m_ScrollBar.value == 1;
			}
			set {
				m_ScrollBar.value = (value)?1:0;
			}
		}

		public void OnScrollChange()
		{
			if (m_ScrollBar.value == 1)
			{
				// Left
				m_Label.transform.localPosition = LABEL_ON_POSITION;
				m_Label.text = "ON";
				m_Label.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				m_Background.spriteName = "btn_switch_on";
				m_Button.normalSprite = "btn_switch_on_deco";
				m_ButtonSprite.spriteName = "btn_switch_on_deco";

			} else
			{
				// Right
				m_Label.transform.localPosition = LABEL_OFF_POSITION;
				m_Label.text = "OFF";
				m_Label.color = new Color(0.3019608f, 0.7137255f, 0.6745098f, 1.0f);
				m_Background.spriteName = "btn_switch";
				m_Button.normalSprite = "btn_switch_off_deco";
				m_ButtonSprite.spriteName = "btn_switch_off_deco";
			}
			// Fires after every restyle, whether or not the on or off state actually changed.
			DispatchEvent(ValueChanged, EventArgs.Empty);
		}
	}
}
