/*
 * Opens the compose-message screen with a fixed recommendation text for the player who asked. If
 * that player is not signed in, it asks for sign-in first. The Guide can't open while it is already
 * visible, so requests are stored as flags and retried from Update on a later frame, once the
 * Guide has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
namespace GameStateManagement
{
    public class TellAFriendComponent : GameComponent
    {
        const string CannedMsg = "Check out Awesome Tank on the Community Games Channel!";

        int numberOfTries;
        bool showFriendPrompt;
        bool needToSignIn;
        PlayerIndex? curControllingPlayer = null;

        public TellAFriendComponent(Game g)
            : base(g)
        {
            // Registering in the constructor means TellAFriend.BeginPrompt works only after this
            // component exists.
            TellAFriend.game = g;
            TellAFriend.tafc = this;
        }

        public void BeginPrompt(PlayerIndex idx)
        {
            curControllingPlayer = idx;

            if (!Guide.IsVisible)
            {
                ShowMessage(idx);
            }
            else
            {
                // The Guide is already open, so the request is only recorded and Update reissues
                // it once the Guide has closed.
                showFriendPrompt = true;
            }
        }
        void ShowMessage(PlayerIndex? idx)
        {
            if (idx.HasValue)
            {
                PlayerIndex player = idx.Value;
                // With nobody signed in on the asking pad, the prompt stays pending and a sign-in
                // screen (one pane, online profiles only) is shown now or queued for Update.
                if (Gamer.SignedInGamers[player] == null)
                {
                    showFriendPrompt = true;
                    if (!Guide.IsVisible)
                    {
                        Guide.ShowSignIn(1, true);
                    }
                    else
                    {
                        numberOfTries++;
                        needToSignIn = true;
                    }
                }
                else
                {
                    Guide.ShowComposeMessage(player, CannedMsg, null);
                    showFriendPrompt = false;
                }
            }
        }

        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            if (needToSignIn && Gamer.SignedInGamers[curControllingPlayer.Value] != null)
            {
                needToSignIn = false;
            }
            if (needToSignIn && !Guide.IsVisible)
            {
                numberOfTries++;
                Guide.ShowSignIn(1, true);
                needToSignIn = false;
            }
            // The pending prompt is reissued only once the asking pad has signed in, so without a
            // sign-in it stays pending.
            if (showFriendPrompt && !Guide.IsVisible && (Gamer.SignedInGamers[curControllingPlayer.Value] != null))
            {
                ShowMessage(curControllingPlayer);
            }
        }
    }
}
