// Stand-in for UCSS's settings and names: the AMF version, the default timeout (seconds), the protocols and the services.
namespace Ucss
{
	public static class UCSSconfig
	{
		public static int amfDefaultVersion = 3;
		public static int requestDefaultTimeOut = 30;
	}

	public enum UCSSprotocols
	{
		AMF
	}

	public enum UCSSservices
	{
		AMFServicePHP,
		AMFServicePHPForApiServer,
		AMFServicePHPForDataServer
	}
}
