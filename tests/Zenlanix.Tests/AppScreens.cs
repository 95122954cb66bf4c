using System.Reflection;
using UnityEngine.UIElements;
using Xunit;
using Zenlanix.Components.Popups;

namespace Zenlanix.Tests
{
    /// <summary>
    /// The app's screens as a user works them: the main menu's carousel turned with its arrow to a card and its Play button,
    /// and the serialized parts (buttons, input fields) of a screen's components.
    /// </summary>
    internal static class AppScreens
    {
        /// <summary>Turns the main menu's carousel until the card of the title is in the centre and presses Play.</summary>
        public static void Play(string title)
        {
            var menu = UnityEngine.Object.FindObjectOfType<MainMenuController>(true).GetComponent<UIDocument>().rootVisualElement;
            for (var turns = 0; menu.Q<Label>("CenterTitle").text != title; turns++)
            {
                Assert.True(turns < 5, title + " is not on the main menu");
                menu.Q("RightButton").SendEvent(new ClickEvent());
                AppScene.Frames(30);
            }
            menu.Q("PlayButton").SendEvent(new ClickEvent());
            AppScene.Frames(2);
        }

        /// <summary>The component's serialized part of the name.</summary>
        public static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
    }
}
