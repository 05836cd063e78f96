/*
 * Player-controlled creature that acts on keyboard and first-gamepad input instead of choosing
 * actions itself. GetInput runs only while no action is in progress. It updates HeadingX/HeadingY
 * from the keys and then the left stick, and maps face buttons through AvailableActions to a tile
 * action aimed one tile along the heading. It also cycles the selected inventory slot with the
 * bumpers, sets the HUD flag, and starts a move when the cooldown and blocking checks allow. Hurt
 * marks a survived hit and Die ends the game.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using System;
using System.Collections.Generic;

using TalmeLix;

namespace Bricklike {
    public class BLPlayer : BLCreature {

        /// <summary>
        /// Ties one button to an ability and its label; GetInput looks these up by button.
        /// </summary>
        public class ActionDescriptor {
            public Ability      Ability;
            public string       Description;
            public ButtonIcon   Button;
        }

		public enum Ability {
			NONE = 0,
			CREATE_STONE,
			DESTROY_STONE,
			PICKUP_STONE,
			PLACE_STONE,
			WAIT
		}

        public enum ButtonIcon {
            NONE = 0,
            A,
            B,
            X,
            Y,
            COUNT
        }

		public int Image;

		/// <summary>
		/// Heading is a step of -1, 0 or 1 per axis that persists between calls; HeadingY starts at
		/// -1, so the player first faces up.
		/// </summary>
		public int HeadingX;
		// how much time must elapse before we can accept a new direction?
		public float MoveCooldown = 0.0f;
		// how fast do moves occur?
		public float MoveCooldownRate = 0.3f;

		public double CreateDuration = 1.0;
		public double PickupDuration = 1.0;

		public string Race = "Human";
		public string Class = "Stone Mason";

		public int HeadingY = -1;

		/// <summary>
		/// Searched in order by FindMatchingDescriptor, so if two entries share a button the first
		/// one wins.
		/// </summary>
		public List<ActionDescriptor> AvailableActions = new List<ActionDescriptor>();

        /// <summary>
        /// Slot count used for wrap-around, so SelectedInventoryItem stays within
        /// 0..MaxInventorySize-1 when the bumpers change it from an in-range value.
        /// </summary>
        public int MaxInventorySize = 8;
        public int SelectedInventoryItem = 0;

	    public List<BLInventoryItem> Inventory = new List<BLInventoryItem>();

        public List<int> TilePreservations = new List<int>();

        /// <summary>
        /// Previous pad state, passed by ref to both Utilities button checks on each GetInput call.
        /// </summary>
        Utilities.PadState        mPrevPadState = new Utilities.PadState();

        /// <summary>
        /// Set by Hurt when a hit is survived.
        /// </summary>
        public bool     HurtNow = false;

        /// <summary>
        /// Minimum stick tilt for a stick-driven move; see IsBlockingMove.
        /// </summary>
        public float    MoveAnalogRequirement = 0.8f;

		public BLPlayer() {
			Health = 10;
			MaxHealth = 10;

			Name = "Bran the Builder";

			// The press that started the run must be let go before it acts
			mPrevPadState.Reset();

			// Only X, B and A get abilities here; CREATE_STONE and the Y button have no
			// descriptor.
			ActionDescriptor placeStone = new ActionDescriptor();
			placeStone.Ability = Ability.PLACE_STONE;
			placeStone.Description = "Place Tile";
            placeStone.Button = ButtonIcon.X;

			ActionDescriptor destroyStone = new ActionDescriptor();
			destroyStone.Ability = Ability.DESTROY_STONE;
			destroyStone.Description = "Destroy Tile";
			destroyStone.Button = ButtonIcon.B;

			ActionDescriptor pickupStone = new ActionDescriptor();
			pickupStone.Ability = Ability.PICKUP_STONE;
			pickupStone.Description = "Pickup Tile";
			pickupStone.Button = ButtonIcon.A;

			AvailableActions.Add(placeStone);
            AvailableActions.Add(destroyStone);
            AvailableActions.Add(pickupStone);
		}

        /// <summary>
        /// Returns null when no descriptor uses the button, as for Y with the constructor's list.
        /// </summary>
        public ActionDescriptor FindMatchingDescriptor( ButtonIcon buttonIcon ) {
            foreach ( ActionDescriptor ad in AvailableActions ) {
                if ( buttonIcon == ad.Button ) return ad;
            }
            return null;
        }

		public BLAction GetInput() {

			// While an action runs, all input is ignored, including heading, bumpers, the HUD flag
			// and the cooldown countdown.
			if ( LastAction != null ) {
				return null;
			}

            mPrevPadState.CursorSpeed = 0.1f;

			DetectHeadingKeyboard();
            DetectHeadingThumbstick();
            bool aDown, bDown, xDown, yDown;
            Utilities.CheckButtons(0, out aDown, out bDown, out xDown, out yDown, ref mPrevPadState);
            // Later checks overwrite earlier ones, so with several buttons down the last one
            // checked wins even if its lookup finds nothing; Y held with A gives no action.
            ActionDescriptor descSelected = null;

            if ( aDown ) {
                descSelected = FindMatchingDescriptor(ButtonIcon.A);
            }

            if ( bDown ) {
                descSelected = FindMatchingDescriptor(ButtonIcon.B);
            }

            if ( xDown ) {
                descSelected = FindMatchingDescriptor(ButtonIcon.X);
            }

            if ( yDown ) {
                descSelected = FindMatchingDescriptor(ButtonIcon.Y);
            }

            if ( descSelected != null ) {
                if ( descSelected.Ability == Ability.CREATE_STONE ) {
                    BLBasicCreate createAction = new BLBasicCreate();
                    // The target tile is the neighbour along the heading; at (5,5) with heading
                    // (-1,-1) it is (4,4).
                    createAction.X = X + HeadingX;
                    createAction.Y = Y + HeadingY;
                    createAction.Type = (int)BLTile.TileType.STONE;
                    createAction.Level = 1;

                    createAction.EndTime = createAction.StartTime + CreateDuration;
                    createAction.Owner = this;

                    createAction.DoAction();
                    LastAction = createAction;
                } else
                if ( descSelected.Ability == Ability.DESTROY_STONE ) {
                    BLDestroy destroyAction = new BLDestroy();
                    destroyAction.X = X + HeadingX;
                    destroyAction.Y = Y + HeadingY;

                    destroyAction.EndTime = destroyAction.StartTime + DestroyDuration;
                    destroyAction.Owner = this;

                    destroyAction.DoAction();
                    LastAction = destroyAction;
                } else
                if ( descSelected.Ability == Ability.PICKUP_STONE ) {
                    BLPickup pickupAction = new BLPickup();
                    pickupAction.X = X + HeadingX;
                    pickupAction.Y = Y + HeadingY;

                    pickupAction.EndTime = pickupAction.StartTime + PickupDuration;
                    pickupAction.Owner = this;

                    pickupAction.DoAction();
                    LastAction = pickupAction;
                } else
				if ( descSelected.Ability == Ability.PLACE_STONE ) {
					BLPlace placeAction = new BLPlace();
					placeAction.X = X + HeadingX;
					placeAction.Y = Y + HeadingY;

					placeAction.EndTime = placeAction.StartTime + PickupDuration;
					placeAction.Owner = this;

					placeAction.DoAction();
					LastAction = placeAction;
				}
            }


            bool start, back, leftBumper, rightBumper;
            Utilities.CheckExtraButtons(0, out start, out back, out leftBumper, out rightBumper, ref mPrevPadState);

            if ( leftBumper ) {
                // Adding MaxInventorySize keeps the left operand non-negative, since C# % keeps
                // the sign; with 8 slots, 0 goes to (0-1+8)%8 = 7, and the right bumper takes 7 to
                // (7+1+8)%8 = 0.
                SelectedInventoryItem = ( SelectedInventoryItem - 1 + MaxInventorySize ) % MaxInventorySize;
            }

            if ( rightBumper ) {
                SelectedInventoryItem = (SelectedInventoryItem + 1 + MaxInventorySize) % MaxInventorySize;
            }


            // The HUD shows unless Back is held during this call.
            BricklikeGame.DrawHUD = true;
            if ( GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed ) {
                BricklikeGame.DrawHUD = false;
            }


            // The cooldown counts down by the frame's elapsed seconds and may go negative;
            // IsTryingToMove compares it with zero.
            MoveCooldown -= (float)BricklikeGame.Game.Time.ElapsedGameTime.TotalSeconds;

            // IsTryingToMove runs only when the move is not blocked, so its cooldown reset and
            // restart do not happen while a move is blocked.
            if ( IsBlockingMove() == false && IsTryingToMove() ) {

                // A heading of (0,0) makes no move.
                if ( HeadingX != 0 || HeadingY != 0 ) {
					BLMove moveAction = new BLMove();

					moveAction.MoveX = HeadingX;
					moveAction.MoveY = HeadingY;
					moveAction.Owner = this;
                    
                    moveAction.StartTime = BLSimulator.Simulator.SimTime;
					// The move lasts WalkDuration plus WalkDurationModifier, 1.0 of simulation
					// time with the defaults.
					moveAction.EndTime = BLSimulator.Simulator.SimTime + WalkDuration + WalkDurationModifier;

					moveAction.DoAction();
					LastAction = moveAction;
				}
			}

            return LastAction;
		}

		/// <summary>
		/// Arrow keys set one axis each and zero the other only if no key on that axis is held, so
		/// Left+Up gives (-1,-1). Home, PageUp, End and PageDown are checked last, and their
		/// diagonals override the arrows. With no key held the heading keeps its last value.
		/// </summary>
		public void DetectHeadingKeyboard() {
			KeyboardState state = Keyboard.GetState();

			if (state.IsKeyDown(Keys.Left)) {
				HeadingX = -1;
				if (state.IsKeyDown(Keys.Down) == false && state.IsKeyDown(Keys.Up) == false) {
					HeadingY = 0;
				}
			} else if (state.IsKeyDown(Keys.Right)) {
				HeadingX = 1;
				if (state.IsKeyDown(Keys.Down) == false && state.IsKeyDown(Keys.Up) == false) {
					HeadingY = 0;
				}
			}

			if (state.IsKeyDown(Keys.Up)) {
				HeadingY = -1;
				if (state.IsKeyDown(Keys.Left) == false && state.IsKeyDown(Keys.Right) == false) {
					HeadingX = 0;
				}
			}

			if (state.IsKeyDown(Keys.Down)) {
				HeadingY = 1;
				if (state.IsKeyDown(Keys.Left) == false && state.IsKeyDown(Keys.Right) == false) {
					HeadingX = 0;
				}
			}

			if (state.IsKeyDown(Keys.Home)) {
				HeadingX = -1;
				HeadingY = -1;
			}

			if (state.IsKeyDown(Keys.PageUp)) {
				HeadingX = 1;
				HeadingY = -1;
			}

			if (state.IsKeyDown(Keys.End)) {
				HeadingX = -1;
				HeadingY = 1;
			}

			if (state.IsKeyDown(Keys.PageDown)) {
				HeadingX = 1;
				HeadingY = 1;
			}
		}

		/// <summary>
		/// Runs after the keyboard check, so the stick overrides it. Stick Y points up, hence
		/// positive Y gives HeadingY -1. Each axis past 0.2 sets its heading and zeroes the other
		/// only if that axis is within 0.2: (0.9, 0.1) gives (1, 0) and (0.9, 0.5) gives (1, -1).
		/// If reading the pad throws, the heading is unchanged.
		/// </summary>
		public void DetectHeadingThumbstick() {

			GamePadState gpState;
            try {
			    gpState = GamePad.GetState(PlayerIndex.One);
            }
            catch (Exception) {
                return;
            }

			GamePadThumbSticks stick = gpState.ThumbSticks;

			if ( stick.Left.X > 0.2f ) {
				HeadingX = 1;
				if ( Math.Abs(gpState.ThumbSticks.Left.Y) < 0.2f ) {
					HeadingY = 0;
				}
			}

			if ( stick.Left.X < -0.2f ) {
				HeadingX = -1;
				if ( Math.Abs(gpState.ThumbSticks.Left.Y) < 0.2f ) {
					HeadingY = 0;
				}
			}

			if ( stick.Left.Y < -0.2f ) {
				HeadingY = 1;
				if ( Math.Abs(gpState.ThumbSticks.Left.X) < 0.2f ) {
					HeadingX = 0;
				}
			}

			if ( stick.Left.Y > 0.2f ) {
				HeadingY = -1;
				if ( Math.Abs(gpState.ThumbSticks.Left.X) < 0.2f ) {
					HeadingX = 0;
				}
			}

		}

		/// <summary>
		/// With no direction key and the stick under 0.2, the cooldown is cleared so the next press
		/// moves at once. While input is held, a move is allowed each time the cooldown has run
		/// out, and it is then reset to MoveCooldownRate (0.3 s by default).
		/// </summary>
		public bool IsTryingToMove() {
			KeyboardState state = Keyboard.GetState();
			GamePadState gpState = GamePad.GetState(PlayerIndex.One);

			float analogLength = gpState.ThumbSticks.Left.Length();

			if ( state.IsKeyUp(Keys.Left) &&
				 state.IsKeyUp(Keys.Right) &&
				 state.IsKeyUp(Keys.Up) &&
				 state.IsKeyUp(Keys.Down) &&
				 state.IsKeyUp(Keys.Home) &&
				 state.IsKeyUp(Keys.End) &&
				 state.IsKeyUp(Keys.PageUp) &&
				 state.IsKeyUp(Keys.PageDown)  &&
				 analogLength < 0.2f) {

				MoveCooldown = 0.0f;
			}

			if ( MoveCooldown > 0.0f ) return false;

			bool isMoving =
				 state.IsKeyDown(Keys.Left) ||
				 state.IsKeyDown(Keys.Right) ||
				 state.IsKeyDown(Keys.Up) ||
				 state.IsKeyDown(Keys.Down)  ||
				 state.IsKeyDown(Keys.Home) ||
				 state.IsKeyDown(Keys.End) ||
				 state.IsKeyDown(Keys.PageUp) ||
				 state.IsKeyDown(Keys.PageDown) ||
				 analogLength >= 0.2f ;
				 

			if ( isMoving ) {
				MoveCooldown = MoveCooldownRate;
			}

			return isMoving;
		}

		/// <summary>
		/// True blocks the move, and with the stick at rest only LeftShift blocks. A stick past 0.2
		/// blocks unless a trigger is past 0.2 and the tilt reaches MoveAnalogRequirement: tilt 0.9
		/// with the right trigger at 0.5 moves, but 0.5 with a trigger or 0.9 without one does not.
		/// A tilted stick also blocks keyboard moves.
		/// </summary>
		public bool IsBlockingMove() {

			KeyboardState state = Keyboard.GetState();
			GamePadState gpState = GamePad.GetState(PlayerIndex.One);

			float analogLength = gpState.ThumbSticks.Left.Length();

			bool wantsToMove = analogLength > 0.2f;
			bool analogNeedsToBeUsed = wantsToMove && (gpState.ThumbSticks.Left.Length() < MoveAnalogRequirement);
			bool triggerIsPressed =	GamePad.GetState(PlayerIndex.One).Triggers.Left > 0.2f ||
									GamePad.GetState(PlayerIndex.One).Triggers.Right > 0.2f;

			return ( state.IsKeyDown(Keys.LeftShift) ||
                   ( wantsToMove == true && 
                     triggerIsPressed     == false ) || 
						analogNeedsToBeUsed );
		}

        /// <summary>
        /// Empty, so Simulate returns at once when idle and the player acts only through GetInput.
        /// </summary>
        public override void ChooseAction() {

        }

        /// <summary>
        /// HurtNow is set only when the hit is survived.
        /// </summary>
        public override void Hurt(int damage) {
            base.Hurt(damage);

            if ( Health > 0 ) {
                HurtNow = true;
            }
        }

        /// <summary>
        /// Does not call the base, so the player is not removed from the simulator; a kill is
        /// counted and the game switches to GAME_OVER.
        /// </summary>
        public override void Die() {
            BLSimulator.Simulator.Kills++;

            BricklikeGame.Game.ChangeState(BricklikeGame.GameState.GAME_OVER);
        }
	}
}
