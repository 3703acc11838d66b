// Stand-in for the RestKit client's status names: STATUS_OK is the game server's success code, as the scene network's status list is compared against it.
public enum RestKit
{
	STATUS_OK = 10000,
}
