// Stand-in for the JSONInStream reader (global JSONInStream): reads a JSON text entry by entry,
// the parsing done by Newtonsoft.Json. The reader stands in an array at one of its entries:
// Start(i) opens entry i (an array entry is entered and read from its first entry; a plain value
// is read where it stands), Content(out v) reads the entry it stands at, Content(i, out v) entry i
// of the array, End() goes back to where the matching Start was. So for the objective file, one
// array [count, target1..target4, name1..name4], Start(0).Content(out count) reads the count and
// Start(0).Content(k, out v) entry k.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class JSONInStream
{
	JToken array;
	int position;
	readonly Stack<KeyValuePair<JToken, int>> opened = new Stack<KeyValuePair<JToken, int>>();

	public JSONInStream(string text)
	{
		array = JToken.Parse(text);
	}

	public JSONInStream Start(int index)
	{
		opened.Push(new KeyValuePair<JToken, int>(array, position));
		JToken entry = array[index];
		if (entry is JArray)
		{
			array = entry;
			position = 0;
		}
		else
		{
			position = index;
		}
		return this;
	}

	public JSONInStream Content<T>(out T value)
	{
		value = array[position].ToObject<T>();
		return this;
	}

	public JSONInStream Content<T>(int index, out T value)
	{
		value = array[index].ToObject<T>();
		return this;
	}

	public JSONInStream End()
	{
		KeyValuePair<JToken, int> back = opened.Pop();
		array = back.Key;
		position = back.Value;
		return this;
	}
}
