// Stand-in for the maker's SDK (TechMgr): the developer backdoor panel (titles and buttons, opened by authorizing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TechMgr {
    public static class Backdoor {
        // Handlers build the panel with AddTitle/AddButton when the developer is authorized.
        public static event Action OnBackdoorAuthorizedDelegate;

        // The knob that opens the panel is only offered where the game enables it.
        public static bool isKnobEnabled;
        static readonly List<string> titles = new List<string>();
        static readonly List<KeyValuePair<string, Action>> buttons = new List<KeyValuePair<string, Action>>();

        public static List<string> buttonNames {
            get { return buttons.ConvertAll(b => b.Key); }
        }

        public static void AddTitle(string title) {
            titles.Add(title);
        }

        public static void AddButton(string name, Action onPress) {
            buttons.Add(new KeyValuePair<string, Action>(name, onPress));
        }

        public static void EnableKnob() {
            isKnobEnabled = true;
        }

        public static void DisableKnob() {
            isKnobEnabled = false;
        }

        // Opens a fresh panel: the handlers rebuild it.
        public static void Authorize() {
            titles.Clear();
            buttons.Clear();
            OnBackdoorAuthorizedDelegate?.Invoke();
        }

        public static bool Press(string name) {
            int i = buttons.FindIndex(b => b.Key == name);
            if (i < 0) {
                return false;
            }
            // A failing button is logged, as a UI click's would be.
            try {
                buttons[i].Value?.Invoke();
            } catch (Exception e) {
                Debug.LogException(e);
            }
            return true;
        }
    }
}
