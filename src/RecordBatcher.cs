/*
 * Splits the held operations into groups of ten, passes each group to RunBatch, then passes
 * whatever remains. The result is folded with the base Execute result.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;


public class RecordBatcher : BackgroundTask
{
    private BackgroundTask2[] operations;
    public RecordBatcher(BackgroundTask2[] operations)
    {
        this.operations = operations;
    }
    protected override bool Execute(object state)
    {
        bool flag = false;
        try
        {
            BackgroundTask2[] array = new BackgroundTask2[10];
            for (int i = 1; i <= this.operations.Length; i++)
            {
                // Slot (i - 1) % 10 fills positions 0 to 9, so at i = 10 the tenth item lands in
                // slot 9 and the full group is sent.
                array[(i - 1) % 10] = this.operations[i - 1];
                if (i % 10 == 0)
                {
                    RecordBatcher.RunBatch(array);
                    array = new BackgroundTask2[10];
                }
            }
            // Drops the empty slots, so 23 operations send a final group of three.
            List<BackgroundTask2> list = new List<BackgroundTask2>();
            for (int j = 0; j < array.Length; j++)
            {
                if (array[j] != null)
                {
                    list.Add(array[j]);
                }
            }
            RecordBatcher.RunBatch(list.ToArray());
            flag = true;
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine(ex);
            flag = false;
        }
        // True only when batching completed and base Execute also returns true; base Execute still
        // runs after an exception.
        return flag &= base.Execute(state);
    }
    private static void RunBatch(BackgroundTask2[] batch)
    {
        for (int i = 0; i < batch.Length; i++)
        {
            // Entries that are not a BackgroundTask get no per-item call.
            BackgroundTask task = batch[i] as BackgroundTask;
            if (task != null)
            {
                task.w();
            }
        }
        // With a multiple of ten operations the final group is empty and returns here before any
        // BatchWriter is created.
        if (batch.Length < 1)
        {
            return;
        }
        BatchWriter writer = new BatchWriter(batch, BatchWriter.BatchMode.Default, null, null, null);
        writer.w();
        ((TaskControl)writer).a6();
    }
}
