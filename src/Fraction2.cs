/// <summary>
/// Stores a fraction in lowest terms: the constructor finds the greatest common divisor with
/// Euclid's remainder loop and divides both parts by it, while the property setters can later store
/// unreduced values.
/// </summary>
public class Fraction2
{
    private int numerator;
    private int denominator;

    public int Numerator
    {
        get { return numerator; }
        set { numerator = value; }
    }

    public int Denominator
    {
        get { return denominator; }
        set { denominator = value; }
    }

    public Fraction2(int numerator, int denominator)
    {
        int smaller;
        int larger;
        if (numerator < denominator)
        {
            smaller = numerator;
            larger = denominator;
        }
        else
        {
            smaller = denominator;
            larger = numerator;
        }
        // For (6, 8): 8 % 6 = 2, so the pair becomes 6 and 2; 6 % 2 = 0, giving gcd 2 and the
        // fraction 3/4.
        while (larger % smaller != 0)
        {
            int temp = larger;
            larger = smaller;
            smaller = temp % smaller;
        }
        int gcd = smaller;
        Numerator = numerator / gcd;
        Denominator = denominator / gcd;
    }
}
