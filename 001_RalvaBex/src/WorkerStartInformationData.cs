/*
 * Carries one hire offer's field, vehicle, attachments and job, plus its computed work time and
 * salary, from the per-frame checks into worker creation.
 */
using System.Collections.Generic;

public class WorkerStartInformationData
{
    public FarmField farmField;
    public PlayerVehicle vehicle;
    public VehicleAttachment jobAttachment;
    public List<VehicleAttachment> attachments;
    public JobTypes jobType;
    public FieldCropType seedCropType;
    public float workTime;
    public int workerSalary;

    public string workerKey;
}
