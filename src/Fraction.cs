/// <summary>
/// Stores a fraction reduced by the greatest common divisor, which the constructor finds with the
/// Euclidean remainder loop. For 6 and 8, 8 % 6 leaves 2, then 6 % 2 is 0, so the gcd is 2 and 3/4
/// is stored.
/// </summary>
public class Fraction
{
    private int numerator;
    private int denominator;

    public int Numerator
    {
        get { return this.numerator; }
        set { this.numerator = value; }
    }

    public int Denominator
    {
        get { return this.denominator; }
        set { this.denominator = value; }
    }

    public Fraction(int top, int bottom)
    {
        int smaller, larger;
        if (top < bottom)
        {
            smaller = top;
            larger = bottom;
        }
        else
        {
            smaller = bottom;
            larger = top;
        }
        while (larger % smaller != 0)
        {
            int previous = larger;
            larger = smaller;
            smaller = previous % smaller;
        }
        int gcd = smaller;
        this.Numerator = top / gcd;
        this.Denominator = bottom / gcd;
    }
}
