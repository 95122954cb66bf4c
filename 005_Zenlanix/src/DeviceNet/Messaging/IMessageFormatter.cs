/*
 * A resolver hands out a formatter for each data type, and that formatter converts values of the
 * type to and from a Message.
 */
namespace DeviceNet.Messaging
{
    internal interface IMessageFormatterResolver
    {
        IMessageFormatter<T> GetFormatter<T>();
    }

    internal interface IMessageFormatter<T>
    {
        Message Serialize(T data);
        T Deserialize(Message message);
    }
}
