//Kind of sail
public enum SailType
{
    Squaresail
}
