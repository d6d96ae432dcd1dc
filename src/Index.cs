/// <summary>
/// A cell of a bubble grid.
/// </summary>
public class Index
{
    public int row;
    public int col;

    public Index(int row, int col)
    {
        this.row = row;
        this.col = col;
    }
}
