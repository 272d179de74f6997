namespace NS_ZenbeVex
{
    public partial class StateMachine
    {
        // Creates a state of the given class, parented to this state machine
        protected virtual BaseState InstantiateState(System.Type classType)
        {
            // classType must be a BaseState with a public parameterless constructor, or the
            // creation or the cast throws.
            BaseState newState = (BaseState)System.Activator.CreateInstance(classType);
            newState.PreInit(this);
            return newState;
        }
    }
}
