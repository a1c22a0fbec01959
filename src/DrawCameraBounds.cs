/*
 * Marked to run in edit mode; declares only a private stage manager field.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawCameraBounds : MonoBehaviour {

    private StageManager stageManager;
}
