/*
 * An empty MonoBehaviour with no behavior, listed under Utage's TemplateUI component menu.
 */
using UnityEngine;

[AddComponentMenu("Utage/TemplateUI/StartChapter")]
public class UtageUguiStartChapter : MonoBehaviour 
{
}
