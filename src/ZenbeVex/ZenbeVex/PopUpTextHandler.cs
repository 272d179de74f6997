/*
 * Shows queued pop-up messages one at a time, centred at a fixed point on the screen.
 * AddNewPopUpText adds a text to the queue and starts showing it when the queue was empty. DrawGUI
 * must be called from OnGUI. Each message lasts six seconds of unscaled time and fades out during
 * its final third. When a message ends, DrawGUI removes it and moves to the next text in the
 * queue.
 */
using System.Collections.Generic;
using UnityEngine;
using static NS_ZenbeVex.MainPlugin;

namespace NS_ZenbeVex
{
    internal struct PopUpText
    {
        public string TextToDisplay;

        public PopUpText(string text)
        {
            this.TextToDisplay = text;
        }
    }
    public class PopUpTextHandler
    {
        public void SetTextScreenPositionPercent(Vector2 textScreenPositionPercent)
        {
            this.m_textScreenPositionPercent = textScreenPositionPercent;
        }

        public void AddNewPopUpText(string newText, bool clearAll = false)
        {
            if (clearAll)
            {
                this.m_popUpTexts.Clear();
            }
            this.m_popUpTexts.Add(new PopUpText(newText));
            // Display starts only when an add turns an empty queue into one entry, and later texts
            // wait behind the first. With clearAll, the new text replaces the one on screen and
            // gets a full lifetime.
            if (this.m_popUpTexts.Count == 1)
            {
                this.OnPopUpTextsChanged();
            }
        }

        public void DrawGUI()
        {
            if (!string.IsNullOrEmpty(this.m_currentPopUpText.TextToDisplay))
            {
                Vector3 screenSizeScaled = GetScreenSizeScaled(this.m_textScreenPositionPercent);
                // The text is fully opaque until the last third of its lifetime, then fades
                // linearly. With a 6 second lifetime the fade starts at 2 seconds left, and 1
                // second left gives an alpha of 1 / 2 = 0.5.
                float alpha = (this.m_currentPopUpTextLifetime < m_PopUpTextMaxLifetime / 3f) ? (this.m_currentPopUpTextLifetime / (m_PopUpTextMaxLifetime / 3f)) : 1f;
                // A 1 by 1 rect with middle-centre alignment centres the text on the computed
                // point, whatever the text's length.
                GUI.Box(new Rect(screenSizeScaled.x, screenSizeScaled.y, 1, 1), new GUIContent(this.m_popUpTexts[0].TextToDisplay), this.CreatePopUpTextGUIStyle(alpha));
                // Unscaled time keeps the countdown running even when the game's time scale is
                // slowed or set to zero.
                this.m_currentPopUpTextLifetime -= Time.unscaledDeltaTime;
                this.m_currentPopUpTextLifetime = Mathf.Clamp(this.m_currentPopUpTextLifetime, 0f, m_PopUpTextMaxLifetime);
                if (this.m_currentPopUpTextLifetime == 0f)
                {
                    // Clearing the current text stops drawing if the queue is now empty. Otherwise
                    // OnPopUpTextsChanged loads the next entry with a fresh lifetime.
                    this.m_currentPopUpText.TextToDisplay = "";
                    this.m_popUpTexts.RemoveAt(0);
                    this.OnPopUpTextsChanged();
                }
            }
        }

        private void OnPopUpTextsChanged()
        {
            if (this.m_popUpTexts.Count > 0)
            {
                this.m_currentPopUpText = this.m_popUpTexts[0];
                this.m_currentPopUpTextLifetime = m_PopUpTextMaxLifetime;
            }
        }
        GUIStyle CreatePopUpTextGUIStyle(float alpha)
        {
            // The font size scales with the screen width relative to the reference width. On a
            // screen exactly as wide as the reference, the size is 26.
            return new GUIStyle()
            {
                alignment = TextAnchor.MiddleCenter,
                imagePosition = ImagePosition.ImageAbove,
                fontStyle = FontStyle.Bold,
                richText = true,
                normal =
                {
                    textColor = new Color(1, 1, 1, alpha)
                },
                fontSize = Mathf.RoundToInt((26f * (Screen.width / REFERENCE_WIDTH_HEIGHT.x)))
            };
        }
        private const float m_PopUpTextMaxLifetime = 6f;

        private List<PopUpText> m_popUpTexts = new List<PopUpText>();

        private float m_currentPopUpTextLifetime;

        private PopUpText m_currentPopUpText;

        /// <summary>
        /// Defaults to half the width and 0.85 of the height, given as fractions that are passed to
        /// GetScreenSizeScaled.
        /// </summary>
        private Vector2 m_textScreenPositionPercent = new Vector2(0.5f, 0.85f);
    }
}
