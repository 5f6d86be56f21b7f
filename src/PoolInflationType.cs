/// <summary>
/// Names two pool growth modes, INCREMENT (0) and DOUBLE (1).
/// </summary>
public enum PoolInflationType
{
    INCREMENT = 0,
    DOUBLE = 1,
}
