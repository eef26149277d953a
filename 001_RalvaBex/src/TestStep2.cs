/*
 * Keyboard test handler polled each frame: the done key completes the step, Backspace fails it,
 * and any view data gets a looping progress value.
 */
using System;
using UnityEngine;

public class TestStep2 : JobStepHandler
{
    private KeyCode doneKeyCode;

    public TestStep2(JobHandler jobHandler, JobContainerData jobData, KeyCode doneKeyCode, JobStepViewDesignData viewDesignData) : base(jobHandler, jobData, true, viewDesignData)
    {
        this.doneKeyCode = doneKeyCode;
    }

    public override void Update()
    {
        // The done key is checked first, so if it is Backspace the step completes rather than
        // fails.
        if (Input.GetKeyDown(doneKeyCode))
        {
			Debug.Log("Step 2 done with key: " + doneKeyCode);
            jobHandler.StepDone();
        }
        else if (Input.GetKeyDown(KeyCode.Backspace))
        {
            Debug.Log("Step 2 failed with key: " + doneKeyCode);
            jobHandler.StepFailed();
        }
		if (viewData != null)
		{
			viewData.progress += Time.deltaTime;
			// Progress wraps instead of clamping: 0.98 plus a 0.05 frame gives 1.03, which resets
			// to 0.
			if (viewData.progress > 1)
				viewData.progress = 0;
			viewData.time = DateTime.Now.Second;
		}
    }
}
