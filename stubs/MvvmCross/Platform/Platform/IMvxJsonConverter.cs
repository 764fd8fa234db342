// Stand-in for MvvmCross's IMvxJsonConverter (implemented by the Json plugin's MvxJsonConverter).
namespace MvvmCross.Platform.Platform
{
    public interface IMvxJsonConverter
    {
        T DeserializeObject<T>(string inputText);

        string SerializeObject(object toSerialise);
    }
}
