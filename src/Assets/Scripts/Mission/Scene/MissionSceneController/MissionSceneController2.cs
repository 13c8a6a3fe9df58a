/*
 * Empty subclass of MissionSceneController that adds no behaviour of its own.
 */
using UnityEngine;

public class MissionSceneController2 : ZendeTra.MissionSceneController
{

}
