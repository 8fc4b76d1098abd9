using UnityEngine;

public delegate void Del(string message);

/// <summary>
/// Sample of passing a static method through the Del delegate; Start prints "The number is: 3".
/// </summary>
public class IUITest : MonoBehaviour {

	// Create the method that matches the delegate signature
	public static void DelegateMethod(string message) {
		print(message);
	}

	Del handler = DelegateMethod;

	// Method which takes a callback TO THE METHOD PASSED
	public void MethodWithCallback (int param1, int param2, Del callback)
	{
		callback ("The number is: " + (param1 + param2));
	}

	void Start ()
	{
		MethodWithCallback (1, 2, handler);
	}
}

public abstract class ITest : IUITest
{

}
