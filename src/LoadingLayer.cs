/*
 * Empty component whose type LoadingSceneManager references through its loadingLayer field.
 */
using UnityEngine;

public class LoadingLayer : MonoBehaviour {

}
