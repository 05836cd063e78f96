/*
 * Base creature for the simulation. Simulate spends a time slice on a chain of actions, calling
 * ChooseAction whenever none is running. Hurt lowers Health and calls Die at zero or below, which
 * counts a kill and asks the simulator to remove the creature. Subclasses override ChooseAction,
 * Hurt and Die.
 */
using System.Collections.Generic;

namespace Bricklike {
	public class BLCreature {

		public int Health = 1;
		public int MaxHealth = 1;
		public double WalkDurationModifier = 0;

		public int X;
		public int Y;

		public double WalkDuration = 1.0f;
		public double DestroyDuration = 0.5;

		public string Name = "Creature";

		public BLAction LastAction;

        public int Trail = 0;

        public List<int> TileSpecialties = new List<int>();

        /// <summary>
        /// Loops until the slice is used up, taking DoProgress's return as the time left, so one
        /// call can finish an action and start the next; it returns early if ChooseAction leaves no
        /// action.
        /// </summary>
        public virtual void Simulate(double deltaTime) {
            while ( deltaTime > 0 ) {
                if ( LastAction == null ) ChooseAction();
                if ( LastAction == null ) return;
                deltaTime = LastAction.DoProgress(deltaTime);
                if ( LastAction.Progress >= 1.0 ) {
                    LastAction = null;
                }
            }
        }

		public virtual void ChooseAction() {
			//by default, they wait
			LastAction = new BLAction();

			// The default action is a wait lasting BLAction.WaitTime from the current simulation
			// time.
			LastAction.StartTime = BLSimulator.Simulator.SimTime;
			LastAction.EndTime   = LastAction.StartTime + BLAction.WaitTime;
			LastAction.Owner = this;

			LastAction.DoAction();
		}

        public virtual void Hurt(int damage) {
            
            Health -= damage;

            BLLog.Get().Log( Name + " was hurt for " + damage);

            if ( Health <= 0 ) {
                BLLog.Get().Log( Name + " died.");
                Die();
            }
        }

        public virtual void Die() {
            BLSimulator.Simulator.Kills++;
            BLSimulator.Simulator.DestroyCreature(this);
        }

	}
}
