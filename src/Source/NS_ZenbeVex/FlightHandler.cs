namespace NS_ZenbeVex
{
    public class FlightHandler : CharacterModComponent
    {
        public void EndFlight(bool forced) { }
    }
}
