/// <summary>
/// Base of every request and reply. Service_Id names the service (a client's Cmd_Id) and Job_Id the job,
/// and the JSON carries both to the server. It is not named Cmd_Id, which would hide the client classes'
/// Cmd_Id constants inside their nested request and reply classes.
/// </summary>
public class TBase_Cmd
{
    public string Service_Id;
    public string Job_Id;

    public TBase_Cmd(string _cmd_id, string _job_id)
    {
        Service_Id = _cmd_id;
        Job_Id = _job_id;
    }
}
