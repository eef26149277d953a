/*
 * Serializable holder of vehicle and attachment data lists, both created empty.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class EquipmentData
{
    public List<PlayerVehicleData> vehicles = new List<PlayerVehicleData>();
    public List<PlayerAttachmentData> attachments = new List<PlayerAttachmentData>();
}
