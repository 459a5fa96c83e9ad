/*
 * Component with no members; adding it does nothing.
 */
using UnityEngine;

public class CSScreenshotDebug : MonoBehaviour
{

}
