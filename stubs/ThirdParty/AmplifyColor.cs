// Stand-in for Amplify Color's AmplifyColorBase image effect: nothing is rendered.
using UnityEngine;

public class AmplifyColorBase : MonoBehaviour { }
