/*
 * Static helpers for two jobs: showing or hiding a presenter according to sides, and building
 * undo-action tokens that say which program and sides a change affected. The visibility overloads
 * end in a Show or Hide call and do nothing for a null presenter. The undo overloads narrow step
 * by step. A side and a coupling flag become a Sides value, the session's program linkage becomes
 * a program token, and the last overload formats action, program and sides into one token.
 */
using Evvonex.Common;
using Evvonex.Gui.BLFacade.V01;
using Evvonex.Gui.Presenters;
using Evvonex.Localization;
using System;
using Tokens = Evvonex.Gui.Common.Tokens;

namespace Evvonex.Gui.Presenters.V01
{
    /// <summary>
    /// UpdateHelper
    /// </summary>
    public static class UpdateHelper
    {
        #region Visibility
        public static void UpdateVisibility(ISession session, BasePresenter presenter, Side side)
        {
            UpdateVisibility(session.AvailableSides, presenter, side);
        }

        public static void UpdateVisibility(Sides availableSides, BasePresenter presenter, Side side)
        {
            if (presenter != null)
            {
                if (availableSides.Contains(side))
                {
                    presenter.Show();
                }
                else
                {
                    presenter.Hide();
                }
            }
        }
        /// <summary>
        /// Left or Right is visible only when the sides are not really coupled and the active slot
        /// offers that side. Both is visible only when they are coupled. Any other Sides value
        /// hides the presenter.
        /// </summary>
        public static void UpdateVisibility(ISession session, BasePresenter presenter, Sides sides)
        {
            if (presenter != null)
            {
                bool sidesAreReallyCoupled = session.Fitting.Slots.Active.Data.SidesAreReallyCoupled;
                bool visible = false;
                if (sides == Sides.Left || sides == Sides.Right)
                {
                    visible = !sidesAreReallyCoupled && session.Fitting.Slots.Active.AvailableSides.Contains(sides.ToSide());
                }
                else if (sides == Sides.Both)
                {
                    visible = sidesAreReallyCoupled;
                }
                UpdateVisibility(presenter, visible);
            }
        }
        public static void UpdateVisibility(BasePresenter presenter, bool visible)
        {
            if (presenter != null)
            {
                if (visible)
                {
                    presenter.Show();
                }
                else
                {
                    presenter.Hide();
                }
            }
        }
        #endregion

        #region Undo Action String Function
        public static Token GetUndoActionToken(Token tokenAction, ISession session, Side side)
        {
            // Coupling is read from the slots' SidesAreCoupled, not from the active slot's
            // SidesAreReallyCoupled that the visibility check uses.
            return GetUndoActionToken(tokenAction, session, side, session.Fitting.Slots.Data.SidesAreCoupled);
        }
        public static Token GetUndoActionToken(Token tokenAction, ISession session, Side side, bool sidesAreCoupled)
        {
            Sides sides = Sides.Both;
            if (!sidesAreCoupled)
            {
                sides = new Sides(side);
            }

            return GetUndoActionToken(tokenAction, session, sides);
        }
        public static Token GetUndoActionToken(Token tokenAction, ISession session, Sides sides)
        {
            Token tokenActiveProgram = Tokens.UNDO_ALL_PROGRAMS;
            // Linked programs are described with the all-programs token; otherwise the active
            // slot's name is used.
            if (!session.Fitting.Slots.Data.ProgramsAreLinked)
            {
                tokenActiveProgram = session.Fitting.Slots.Active.Data.Name;
            }
            return GetUndoActionToken(tokenAction, tokenActiveProgram, sides);
        }
        public static Token GetUndoActionToken(Token tokenAction, Token activeProgram, Sides sides)
        {
            Token tokenForSides = GetSidesAsToken(sides);
            // Produces "action, program sides", for example the action token, then the program
            // name, then the token for left, right or both.
            return new Token("{0}, {1} {2}", tokenAction, activeProgram, tokenForSides);
        }
        public static Token GetUndoActionToken(Token tokenAction, Sides sides)
        {
            Token tokenForSides = GetSidesAsToken(sides);
            return new Token("{0} {1}", tokenAction, tokenForSides);
        }

        /// <summary>
        /// Right is the fallback: both takes precedence over left, and any value with neither both
        /// nor left is reported as right.
        /// </summary>
        private static Token GetSidesAsToken(Sides sides)
        {
            Token tokenSides = Tokens.UNDO_RIGHT;
            if (sides.HasBoth)
            {
                tokenSides = Tokens.UNDO_BOTH;
            }
            else if (sides.HasLeft)
            {
                tokenSides = Tokens.UNDO_LEFT;
            }
            return tokenSides;
        }
        #endregion
    }
}
