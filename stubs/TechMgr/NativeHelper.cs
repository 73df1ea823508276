// Stand-in for the maker's SDK (TechMgr): native alerts and sharing, printed for the host and answered by it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TechMgr {
    public static class NativeHelper {
        class Alert {
            public string title, message;
            public string[] buttons;
            public OnAlertDismissedDelegate onDismissed;
        }

        // Where alerts and shares are shown (the host may redirect it).
        public static Action<string> print = Console.WriteLine;

        static readonly List<Alert> openAlerts = new List<Alert>();

        public static void ShowAlert(string title, string message, string button) {
            Open(title, message, null, button);
        }

        public static void ShowAlert(string title, string message, string button, OnAlertDismissedDelegate onDismissed) {
            Open(title, message, onDismissed, button);
        }

        public static void ShowAlert(string title, string message, string button0, string button1, OnAlertDismissedDelegate onDismissed) {
            Open(title, message, onDismissed, button0, button1);
        }

        static void Open(string title, string message, OnAlertDismissedDelegate onDismissed, params string[] buttons) {
            openAlerts.Add(new Alert { title = title, message = message, buttons = buttons, onDismissed = onDismissed });
            print("ALERT " + OneLine(title) + " | " + OneLine(message) + " | " + string.Join(", ", buttons));
        }

        // Answers the oldest open alert with one of its buttons (0 first).
        public static bool AnswerAlert(int button) {
            if (openAlerts.Count == 0 || button < 0 || button >= openAlerts[0].buttons.Length) {
                return false;
            }
            Alert alert = openAlerts[0];
            openAlerts.RemoveAt(0);
            // As a native callback would, a failing handler is logged and the app goes on.
            try {
                alert.onDismissed?.Invoke(button);
            } catch (Exception e) {
                Debug.LogException(e);
            }
            return true;
        }

        public static void ShareCustomImage(string text, string link, string imagePath) {
            print("SHARE " + OneLine(text) + " | " + link + " | " + imagePath);
        }

        // One printed line an alert or share.
        static string OneLine(string s) {
            return (s ?? string.Empty).Replace("\n", "\\n");
        }
    }
}
