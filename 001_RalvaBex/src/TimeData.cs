using System;

//This class contains the timestamps when the application was started the first time and also the last time it was used. Used to update the ingame time.
[Serializable]
public class TimeData
{

    //The timestamp of the moment when the application was last used
    public long timeTicks;

    //The timestamp of the moment the application was started the first time
    public long startTimeTicks;

}
