public abstract class ModelBase
{
}
