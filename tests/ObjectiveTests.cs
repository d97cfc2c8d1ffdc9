/*
 * Init is checked twice: an empty save yields objectives all at zero, while fifty saved
 * collect10Coins entries at 3 come back as fewer entries, with the current objective reading 3/10.
 */
using Xunit;

public class ObjectiveTests
{
    [Fact]
    public void InitFitsSavedProgressToTheObjectives()
    {
        Objective.ObjectiveData[] fresh = ObjectiveManager.Init(new Objective.ObjectiveData[0]);
        Assert.NotEmpty(fresh);
        Assert.All(fresh, d => Assert.Equal(0, d.current));

        Objective.ObjectiveData[] saved = new Objective.ObjectiveData[50];
        for (int i = 0; i < saved.Length; i++)
            saved[i] = new Objective.ObjectiveData(ObjectiveManager.collect10Coins) { current = 3 };
        Objective.ObjectiveData[] fitted = ObjectiveManager.Init(saved);
        Assert.True(fitted.Length < saved.Length);
        Assert.Equal("3/10 coins collected", ObjectiveManager.currectObjective.ToString());
    }
}
