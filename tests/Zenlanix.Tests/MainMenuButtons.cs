using UnityEngine.UIElements;
using Xunit;

namespace Zenlanix.Tests
{
    /// <summary>The main menu as the user works it: the carousel's arrow until the centre card shows the feature's title, then Play.</summary>
    internal static class MainMenuButtons
    {
        public static void Play(string title)
        {
            var menu = UnityEngine.Object.FindObjectOfType<Zenlanix.Components.Popups.MainMenuController>().GetComponent<UIDocument>().rootVisualElement;
            for (var turns = 0; turns < 5 && Centre(menu) != title; turns++)
                menu.Q("RightButton").SendEvent(new ClickEvent());
            Assert.Equal(title, Centre(menu));
            menu.Q("PlayButton").SendEvent(new ClickEvent());
        }

        // The centre card's title, once the carousel has moved and its texts are shown.
        private static string Centre(VisualElement menu)
        {
            AppScene.Frames(30);
            return menu.Q<Label>("CenterTitle").text;
        }
    }
}
