public class ValueEventArgs<T> : System.EventArgs
{
}
