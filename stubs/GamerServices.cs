//-----------------------------------------------------------------------------
// GamerServices.cs
//
// STAND-IN for the console's Microsoft.Xna.Framework.GamerServices (sign-in and
// marketplace services), which MonoGame does not have and no package serves.
// Only the members the game calls are here. Nobody is ever signed in, nothing
// can be bought, and the game always answers as its trial: IsTrialMode is true
// unless a test's own call to Guide.SetLicenseForTest says otherwise.
// The message box is a real dialog, shown with SDL (already loaded by MonoGame).
//-----------------------------------------------------------------------------
#region Using Statements
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
#endregion

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// Icon shown on a message box.
    /// </summary>
    public enum MessageBoxIcon
    {
        None,
        Error,
        Warning,
        Alert
    }

    /// <summary>
    /// What a signed-in gamer is shown to be doing.
    /// </summary>
    public enum GamerPresenceMode
    {
        None,
        PuzzleMode
    }

    /// <summary>
    /// A gamer's presence; only its mode is kept.
    /// </summary>
    public class GamerPresence
    {
        public GamerPresenceMode PresenceMode { get; set; }
    }

    /// <summary>
    /// What a gamer's profile is allowed to do.
    /// </summary>
    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    /// <summary>
    /// A gamer profile.
    /// </summary>
    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers =
            new SignedInGamerCollection(new List<SignedInGamer>());

        /// <summary>
        /// The gamers signed in on this machine: there is no sign-in here, so always empty.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    /// <summary>
    /// A gamer signed in on one of the pads. None is ever made here.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        // Nobody signs in or out here, so these are never raised.
#pragma warning disable 67
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;
#pragma warning restore 67

        public GamerPresence Presence { get; } = new GamerPresence();
        public PlayerIndex PlayerIndex { get; internal set; }
        public bool IsSignedInToLive { get; internal set; }
        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        SignedInGamer()
        {
        }
    }

    public class SignedInGamerCollection : ReadOnlyCollection<SignedInGamer>
    {
        internal SignedInGamerCollection(IList<SignedInGamer> list) : base(list) { }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; internal set; }
    }

    /// <summary>
    /// The component that keeps the gamer services running; here there is nothing to run.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }
    }

    /// <summary>
    /// The system guide: licence state, marketplace and message boxes.
    /// </summary>
    public static class Guide
    {
        #region Licence

        static bool licensePurchased;

        /// <summary>
        /// True while the game is unpaid. Nothing can be bought here, so it stays true unless a
        /// test sets the licence with SetLicenseForTest.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return !licensePurchased; }
        }

        /// <summary>
        /// Asks for trial mode to be simulated while developing; it cannot unlock the game.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// For tests only: sets whether the full game has been bought.
        /// </summary>
        public static void SetLicenseForTest(bool purchased)
        {
            licensePurchased = purchased;
        }

        /// <summary>
        /// Would open the marketplace; nothing can be bought here, so it opens nothing.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        #endregion

        #region Message box

        /// <summary>
        /// True while a message box is open.
        /// </summary>
        public static bool IsVisible { get; private set; }

        sealed class MessageBoxResult : IAsyncResult
        {
            public int? Choice;
            public object AsyncState { get; set; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }

        /// <summary>
        /// Shows a dialog with the title, text and buttons given. It is answered before this
        /// returns: the callback then gets the result, and EndShowMessageBox the chosen button's
        /// index (Return picks the focused button, Escape the last), or null when the dialog was
        /// closed without a choice.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon,
            AsyncCallback callback, object state)
        {
            MessageBoxResult result = new MessageBoxResult();
            result.AsyncState = state;

            IsVisible = true;
            try
            {
                result.Choice = Sdl.ShowMessageBox(title, text, buttons.ToArray(), focusButton, icon);
            }
            finally
            {
                IsVisible = false;
            }

            if (callback != null)
                callback(result);
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBoxResult)result).Choice;
        }

        #endregion
    }

    /// <summary>
    /// SDL's message box, from the SDL library MonoGame DesktopGL has loaded.
    /// </summary>
    static class Sdl
    {
        const string library = "libSDL2-2.0.so.0";

        const uint MessageBoxError = 0x10;
        const uint MessageBoxWarning = 0x20;
        const uint MessageBoxInformation = 0x40;
        const uint ButtonReturnKeyDefault = 1;
        const uint ButtonEscapeKeyDefault = 2;

        [StructLayout(LayoutKind.Sequential)]
        struct MessageBoxButtonData
        {
            public uint flags;
            public int buttonid;
            public IntPtr text;
        }

        [StructLayout(LayoutKind.Sequential)]
        struct MessageBoxData
        {
            public uint flags;
            public IntPtr window;
            public IntPtr title;
            public IntPtr message;
            public int numbuttons;
            public IntPtr buttons;
            public IntPtr colorScheme;
        }

        [DllImport(library, EntryPoint = "SDL_ShowMessageBox")]
        static extern int SDL_ShowMessageBox(ref MessageBoxData data, out int buttonid);

        [DllImport(library, EntryPoint = "SDL_GetError")]
        static extern IntPtr SDL_GetError();

        /// <summary>
        /// Shows the dialog and waits for it; gives the chosen button's index, or null.
        /// </summary>
        public static int? ShowMessageBox(string title, string text, string[] buttons, int focusButton,
            MessageBoxIcon icon)
        {
            List<IntPtr> strings = new List<IntPtr>();
            int size = Marshal.SizeOf<MessageBoxButtonData>();
            IntPtr buttonArray = Marshal.AllocHGlobal(size * Math.Max(buttons.Length, 1));
            try
            {
                for (int i = 0; i < buttons.Length; i++)
                {
                    MessageBoxButtonData button = new MessageBoxButtonData();
                    button.buttonid = i;
                    button.text = Utf8(buttons[i], strings);
                    if (i == focusButton)
                        button.flags |= ButtonReturnKeyDefault;
                    if (i == buttons.Length - 1)
                        button.flags |= ButtonEscapeKeyDefault;
                    Marshal.StructureToPtr(button, buttonArray + i * size, false);
                }

                MessageBoxData data = new MessageBoxData();
                data.flags = icon == MessageBoxIcon.Error ? MessageBoxError :
                    icon == MessageBoxIcon.None ? MessageBoxInformation : MessageBoxWarning;
                data.title = Utf8(title, strings);
                data.message = Utf8(text, strings);
                data.numbuttons = buttons.Length;
                data.buttons = buttonArray;

                int chosen;
                if (SDL_ShowMessageBox(ref data, out chosen) < 0)
                    throw new InvalidOperationException(Marshal.PtrToStringUTF8(SDL_GetError()));

                // SDL gives -1 when the dialog is closed without a choice.
                if (chosen < 0)
                    return null;
                return chosen;
            }
            finally
            {
                foreach (IntPtr s in strings)
                    Marshal.FreeHGlobal(s);
                Marshal.FreeHGlobal(buttonArray);
            }
        }

        static IntPtr Utf8(string s, List<IntPtr> owned)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(s + "\0");
            IntPtr p = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            owned.Add(p);
            return p;
        }
    }
}
