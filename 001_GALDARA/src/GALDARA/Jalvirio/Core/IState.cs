/*
 * A state contract with an ID, a Start hook, enter and exit hooks that receive the neighbouring
 * state, and an Update that returns an IState.
 */
namespace GALDARA.Jalvirio.Core
{
    public interface IState
    {
        int GetStateID();
        void Start();
        IState Update();
        void OnEnter(IState prev_state);
        void OnExit(IState next_state);
    }
}
