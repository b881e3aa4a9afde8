namespace Selrivia.Events
{
    /// <summary>
    /// What every channel shares: the bus registers it by name, the shared queue invokes it one
    /// publish at a time, and bridges publish to it without knowing its argument types.
    /// </summary>
    public interface IChannel
    {
        string Name { get; set; }
        EventBus Owner { get; set; }
        ChannelQueue ChannelQueue { get; set; }

        void PublishUntyped(params object[] untypedParameters);

        void InvokeNext();
    }
}
