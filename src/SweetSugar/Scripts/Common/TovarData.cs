/// <summary>
/// Pairs a Tovar with an index. The constructors chain, so the index stays -1 unless one is given;
/// for example, new TovarData(t) has TovarIndex -1.
/// </summary>
public class TovarData
{
    public Tovar Tovar { get; set; }
    public int TovarIndex { get; set; }

    public TovarData()
    {
        TovarIndex = -1;
    }

    public TovarData(Tovar tovar) : this()
    {
        this.Tovar = tovar;
    }

    public TovarData(Tovar tovar, int tovarIndex) : this(tovar)
    {
        this.TovarIndex = tovarIndex;
    }
}
