/*
 * Sprite list manager that creates a JobEquipmentUsingCell for each item.
 */
using UnityEngine;

public class JobEquipmentUsingManager : ListBasedContentManager<JobEquipmentUsingCell, Sprite>
{
    
}
