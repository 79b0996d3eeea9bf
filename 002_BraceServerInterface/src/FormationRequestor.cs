/*
 * Moves the selected team's formations and a tournament's disqualifications between the server and
 * AppInstance through the shared PostRequestor.Instance. Local state is written only from the
 * request callbacks. A missing team is sent as T_ID 0 rather than stopping the request.
 */
using BraceUtils;

namespace BraceServerInterface;

public class FormationRequestor : DedicatedRequestor
{
    /// <summary>
    /// Returns this so calls can be chained. A failed download leaves the current formations as
    /// they are.
    /// </summary>
    public FormationRequestor DownloadFormations()
    {
        MyDictionary getTeamFormDictionary = new MyDictionary();
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(FormationRequestor));
        req.SetGetScope();
        int tId = 0;
        if (AppInstance.Instance.SelectedTeam != null)
            tId = AppInstance.Instance.SelectedTeam.Id;
        getTeamFormDictionary.Add("T_ID", tId);
        req.AddFormDictionary(getTeamFormDictionary);
        req.OnSuccess(response => {
            AppInstance.Instance.SetFormations(response.GetItemsFromJson<FormationItem>(null));
        });
        req.OnError(response => {
            //Nothing to do here.
        });
        req.CloseRequest();
        return this;
    }

    public void SendFormations(List<ConcreteFormation> list)
    {
        // The list must hold exactly FORMATIONS_NUMBER entries, or nothing is sent. Items get Ids
        // 1 to n in list order, so three formations become 1, 2 and 3.
        if (list.Count != AppConfig.FRC.FORMATIONS_NUMBER) return;
        List<FormationItem> formationItems = new List<FormationItem>();
        int nextId = 1;
        foreach(ConcreteFormation formation in list)
        {
            FormationItem item = FormationBuilder.BuildFormationItem(formation);
            item.Id = nextId;
            formationItems.Add(item);
            nextId++;
        }
        MyDictionary uploadTeamFormDictionary = new MyDictionary();
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(FormationRequestor));
        req.SetEditScope();
        uploadTeamFormDictionary.Add("T_ID", AppInstance.Instance.SelectedTeam?.Id ?? 0);
        uploadTeamFormDictionary.Add("FOR", formationItems);
        req.AddFormDictionary(uploadTeamFormDictionary);
        // The stored formations become the uploaded items only after the server accepts them.
        req.OnSuccess(response => {
            AppInstance.Instance.SetFormations(formationItems);
        });
        req.CloseRequest();
    }

    public void DownloadDisqualifications(TournamentItem t)
    {
        MyDictionary disqsTournamentFormDictionary = new MyDictionary();
        var req = PostRequestor.Instance;
        req.CreateRequest(typeof(FormationRequestor));
        req.AddScope("GD");
        disqsTournamentFormDictionary.Add("T_ID", AppInstance.Instance.SelectedTeam?.Id ?? 0);
        disqsTournamentFormDictionary.Add("TOUR_ID", t.Id);
        req.AddFormDictionary(disqsTournamentFormDictionary);
        req.OnSuccess(response => {
            AppInstance.Instance.Diqualifications = response.GetItemsFromJson<DisqItem>(null);
        });
        // On failure a custom error is recorded and the disqualification list is emptied, so no
        // earlier tournament's list is kept.
        req.OnError(response => {
            AddCustomServerError("Formation.disq_error");
            AppInstance.Instance.Diqualifications = new List<DisqItem>();
        });
        req.CloseRequest();
    }
}
