// Stand-in for the Prime31 StoreKit (iOS purchases) plug-in and its GUI helper base class: keeps the product ids only.
using UnityEngine;

public class StoreKitGUIManager : MonoBehaviour
{
	public string[] productIdentifiers;
}

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
