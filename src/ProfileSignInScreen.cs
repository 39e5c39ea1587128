/*
 * Makes sure the controlling pad's profile may play the chosen kind of network session before the
 * session menu opens. System Link needs any signed-in profile; LIVE needs a profile signed in to
 * LIVE with the online privilege. When the profile is fine, ProfileSignedIn is raised and the
 * screen exits. Otherwise the sign-in guide is shown once; if the profile is still not fine when
 * the guide closes, a message box gives the reason and the screen exits without raising the
 * event.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;

namespace GameStateManagement
{
    class ProfileSignInScreen : GameScreen
    {
        NetworkSessionType sessionType;
        bool haveShownGuide;

        public event EventHandler<EventArgs> ProfileSignedIn;

        public ProfileSignInScreen(NetworkSessionType sessionType)
        {
            this.sessionType = sessionType;

            IsPopup = true;
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);

            // Once the screen has decided, it does nothing more while it goes away.
            if (IsExiting)
            {
                return;
            }

            PlayerIndex playerIndex = ControllingPlayer.Value;

            if (ReasonNotAllowed(playerIndex) == null)
            {
                if (ProfileSignedIn != null)
                {
                    ProfileSignedIn(this, EventArgs.Empty);
                }

                ExitScreen();
            }
            else if (IsActive && !Guide.IsVisible)
            {
                if (!haveShownGuide)
                {
                    // LIVE asks for online profiles only.
                    Guide.ShowSignIn(1, NetworkSessionComponent.IsOnlineSessionType(sessionType));

                    haveShownGuide = true;
                }
                else
                {
                    // The guide has closed and the profile is still not allowed: say why.
                    ScreenManager.AddScreen(new MessageBoxScreen(ReasonNotAllowed(playerIndex)), ControllingPlayer);

                    ExitScreen();
                }
            }
        }

        /// <summary>
        /// Returns null when the pad's profile may play this session type, or else the reason.
        /// </summary>
        string ReasonNotAllowed(PlayerIndex playerIndex)
        {
            SignedInGamer gamer = Gamer.SignedInGamers[playerIndex];

            if (gamer == null)
            {
                return "No profile is signed in on this controller.";
            }

            if (NetworkSessionComponent.IsOnlineSessionType(sessionType))
            {
                if (!gamer.IsSignedInToLive)
                {
                    return gamer.Gamertag + " is not signed in to Xbox LIVE.";
                }

                if (!gamer.Privileges.AllowOnlineSessions)
                {
                    return gamer.Gamertag + " is not allowed to play online.";
                }
            }

            return null;
        }
    }
}
