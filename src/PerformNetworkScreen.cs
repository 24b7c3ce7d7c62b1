/// <summary>The screen "PerformNetworkScreen": the network wait screen as the current code names it.</summary>
public class PerformNetworkScreen : PerformNetworkScript
{
}
