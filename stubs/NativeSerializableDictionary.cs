// Stand-in for the NativeSerializableDictionary package: a Dictionary that also holds one entry under
// a null key.
using System.Collections.Generic;

namespace NativeSerializableDictionary
{
	public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
	{
		bool hasNullKey;
		TValue nullKeyValue;

		public new TValue this[TKey key]
		{
			get => key != null ? base[key] : hasNullKey ? nullKeyValue : throw new KeyNotFoundException();
			set
			{
				if (key != null) base[key] = value;
				else (hasNullKey, nullKeyValue) = (true, value);
			}
		}
	}
}
