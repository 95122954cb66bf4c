// A stored model as the save library hands it out (every DataModel is one).
namespace Zenlanix.Tools
{
    public interface IMongoModel
    {
    }
}
