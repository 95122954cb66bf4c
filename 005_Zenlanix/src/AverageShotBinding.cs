/*
 * Keeps a reference to the observable collection of performance shots passed to its constructor in
 * a private field.
 */
using System.Collections.ObjectModel;
using UnityEngine;

internal class AverageShotBinding
{
    private ObservableCollection<PerformanceShot> shots;

    public AverageShotBinding(ObservableCollection<PerformanceShot> shots)
    {
        this.shots = shots;
    }

    public void Subscribe()
    {
    }

    public void Unsubscribe()
    {
    }
}
