// The three pusher machines; the value indexes the per-machine arrays of GameData.
public enum MachineType
{
    House = 0,
    Courtyard = 1,
    Garden = 2
}
