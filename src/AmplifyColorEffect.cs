/*
 * Exposes the inherited colour-grading effect as a menu-listed, edit-mode image-effect component.
 */
using UnityEngine;

[AddComponentMenu( "Image Effects/Amplify Color" )]
[ExecuteInEditMode]
[ImageEffectTransformsToLDR]
public sealed class AmplifyColorEffect : AmplifyColorBase
{

}
