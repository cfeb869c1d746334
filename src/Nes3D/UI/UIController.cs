using System;
using System.Collections;
using Nes3D.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Nes3D.UI
{
    /// <summary>
    /// The menu panel and the message box. The panel hides while a game runs and comes back when
    /// emulation ends. Message boxes may be asked for from the engine thread.
    /// </summary>
    public class UIController : MonoBehaviour
    {
        public static UIController Ins { get; private set; }

        public GameObject panel;
        public GameObject msgBox;
        public Text msgText;

        /// <summary>
        /// A box that is not modal closes by itself after this many seconds.
        /// </summary>
        const float autoClose = 3;

        void Awake()
        {
            Ins = this;
            // Emulator.ui is not serialized, so the controller hands itself over before
            // Emulator.Start runs.
            Emulator.Ins.ui = this;
            msgBox.SetActive(false);
        }

        void Start()
        {
            Emulator.Ins.engine.onStart += () => Misc.RunInMainThread(DisablePanel);
            Emulator.Ins.engine.onEnd += () => Misc.RunInMainThread(EnablePanel);
        }

        public void EnablePanel()
        {
            panel.SetActive(true);
        }

        public void DisablePanel()
        {
            panel.SetActive(false);
        }

        public void MsgBox(Exception e, bool modal)
        {
            MsgBox("Error", e.Message, modal);
        }

        public void MsgBox(string title, string text, bool modal)
        {
            Misc.RunInMainThread(() =>
            {
                Debug.Log("MsgBox: " + title + ": " + text);
                msgText.text = title + "\n" + text;
                msgBox.SetActive(true);
                StopAllCoroutines();
                if (!modal)
                    StartCoroutine(CloseLater());
            });
        }

        IEnumerator CloseLater()
        {
            yield return new WaitForSeconds(autoClose);
            CloseMsgBox();
        }

        public void CloseMsgBox()
        {
            msgBox.SetActive(false);
        }
    }
}
