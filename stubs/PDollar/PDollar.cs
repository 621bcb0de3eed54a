// Stand-in for the $P gesture recognizer library (PDollarGestureRecognizer): only the namespace, which a script imports but never uses.
namespace PDollarGestureRecognizer
{
	public class Gesture { }
}
