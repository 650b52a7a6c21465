// The other half of MediaFixController: the running tag query.
public partial class MediaFixController
{
    private QueryId3Task queryTask;
}
