/*
 * Serializable save record of a front loader's arm and tool poses and its attachment.
 */
using System;
using UnityEngine;

[Serializable]
public class FrontLoaderData
{
    public float armPose;
    public float toolPose;

    public PlayerAttachmentData attachment;
}
