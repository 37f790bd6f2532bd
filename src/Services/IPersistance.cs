/*
 * Key-value storage: async save and removal, loading untyped or as a class, and key checks.
 */
using System.Threading.Tasks;

namespace EVTANEX.Services
{
    public interface IPersistance
    {
        Task Save(string pKey, object pObject);
        object Load(string pKey);
        T Load<T>(string pKey) where T : class;
        bool Exist(string pKey);
        Task Remove(string pKey);
        Task RemoveAll();
    }
}
