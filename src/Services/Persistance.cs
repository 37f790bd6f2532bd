/*
 * Stores and reads objects by string key in the Xamarin.Forms Application.Current.Properties
 * dictionary. Save, Remove and RemoveAll change the dictionary in memory and return the
 * SavePropertiesAsync task, which writes it to storage. Await that task when the write must
 * finish.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;


namespace EVTANEX.Services
{
	class Persistance : IPersistance
	{
		public Task Save(string pKey, object pObject)
		{
			Application.Current.Properties[pKey] = pObject;
			return Application.Current.SavePropertiesAsync();
		}

		public object Load(string pKey)
		{
			try
			{
				// The indexer throws when the key is absent, so check Exist first.
				return Application.Current.Properties[pKey];
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		public T Load<T>(string pKey) where T : class
		{
			// Returns null when the stored value is not a T. A missing key still throws from Load.
			return Load(pKey) as T;
		}

		public bool Exist(string pKey)
		{
			return Application.Current.Properties.ContainsKey(pKey);
		}

		public Task Remove(string pKey)
		{
			Application.Current.Properties.Remove(pKey);
			return Application.Current.SavePropertiesAsync();
		}

		public Task RemoveAll()
		{
			Application.Current.Properties.Clear();
			return Application.Current.SavePropertiesAsync();
		}
	}
}
