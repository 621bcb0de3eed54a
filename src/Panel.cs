/*
 * Holds a public reference to a ballObject in owner.
 */
using UnityEngine;

public class Panel : MonoBehaviour
{

		public ballObject owner;
}
