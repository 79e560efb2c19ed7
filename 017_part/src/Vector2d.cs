/// <summary>
/// A 2D vector of doubles (a land's geographic centre).
/// </summary>
[System.Serializable]
public struct Vector2d
{
    public double x;
    public double y;

    public Vector2d(double x, double y)
    {
        this.x = x;
        this.y = y;
    }
}
