/*
 * Drives a tile through a chain of timed actions: Simulate spends a time step across them, asking
 * ChooseAction for a new one whenever none is running and dropping any whose Progress reaches 1.
 */
using System;

namespace Bricklike
{
    public class BLActiveTile : BLTile
    {
        public BLAction LastAction;

        public virtual void Simulate(double deltaTime)
        {
            while (deltaTime > 0)
            {
                if (LastAction == null)
                    ChooseAction();

                if (LastAction == null) //Still null?
                    return;

                // Whatever DoProgress returns becomes the time left for the next action in the
                // loop.
                deltaTime = LastAction.DoProgress(deltaTime);
                if (LastAction.Progress >= 1)
                    LastAction = null;
            }
        }

        public virtual void ChooseAction()
        {
            LastAction = new BLAction();
            LastAction.StartTime = BLSimulator.Simulator.SimTime;
            LastAction.EndTime = LastAction.StartTime + BLAction.WaitTime;
            LastAction.DoAction();
        }
    }
}
