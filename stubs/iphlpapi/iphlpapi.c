/* Stands in for the Windows IP Helper API (iphlpapi.dll) under Mono: GetAdaptersInfo from the
   system's interfaces (getifaddrs) and SendARP from the kernel's neighbour table (/proc/net/arp). */
#include <ifaddrs.h>
#include <net/if.h>
#include <netinet/in.h>
#include <arpa/inet.h>
#include <netpacket/packet.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

typedef struct IP_ADDR_STRING {
	struct IP_ADDR_STRING *Next;
	char IpAddress[16], IpMask[16];
	uint32_t Context;
} IP_ADDR_STRING;

typedef struct IP_ADAPTER_INFO {
	struct IP_ADAPTER_INFO *Next;
	uint32_t ComboIndex;
	char AdapterName[260], Description[132];
	uint32_t AddressLength;
	uint8_t Address[8];
	uint32_t Index, Type, DhcpEnabled;
	void *CurrentIpAddress;
	IP_ADDR_STRING IpAddressList, GatewayList, DhcpServer;
	int HaveWins;
	IP_ADDR_STRING PrimaryWinsServer, SecondaryWinsServer;
	int64_t LeaseObtained, LeaseExpires;
} IP_ADAPTER_INFO;

#define MAX_ADAPTERS 64

/* One adapter per interface with an IPv4 address (its first one); loopback is left out. */
uint32_t GetAdaptersInfo(IP_ADAPTER_INFO *out, uint32_t *len)
{
	IP_ADAPTER_INFO a[MAX_ADAPTERS];
	struct ifaddrs *list, *i, *j;
	uint32_t n = 0, k;
	if(!len)
		return 87; /* ERROR_INVALID_PARAMETER */
	if(getifaddrs(&list))
		return 31; /* ERROR_GEN_FAILURE */
	memset(a, 0, sizeof a);
	for(i = list; i && n < MAX_ADAPTERS; i = i->ifa_next) {
		if(!i->ifa_addr || i->ifa_addr->sa_family != AF_INET || (i->ifa_flags & IFF_LOOPBACK))
			continue;
		for(k = 0; k < n && strcmp(a[k].AdapterName, i->ifa_name); k++)
			;
		if(k < n)
			continue;
		snprintf(a[n].AdapterName, sizeof a[n].AdapterName, "%s", i->ifa_name);
		snprintf(a[n].Description, sizeof a[n].Description, "%s", i->ifa_name);
		inet_ntop(AF_INET, &((struct sockaddr_in *)i->ifa_addr)->sin_addr, a[n].IpAddressList.IpAddress, 16);
		inet_ntop(AF_INET, &((struct sockaddr_in *)i->ifa_netmask)->sin_addr, a[n].IpAddressList.IpMask, 16);
		strcpy(a[n].GatewayList.IpAddress, "0.0.0.0");
		a[n].Index = a[n].ComboIndex = if_nametoindex(i->ifa_name);
		a[n].Type = 6; /* MIB_IF_TYPE_ETHERNET */
		for(j = list; j; j = j->ifa_next) {
			struct sockaddr_ll *ll = (struct sockaddr_ll *)j->ifa_addr;
			if(ll && ll->sll_family == AF_PACKET && !strcmp(j->ifa_name, i->ifa_name) && ll->sll_halen <= 8) {
				a[n].AddressLength = ll->sll_halen;
				memcpy(a[n].Address, ll->sll_addr, ll->sll_halen);
			}
		}
		n++;
	}
	freeifaddrs(list);
	if(n == 0)
		return 232; /* ERROR_NO_DATA */
	if(!out || *len < n * sizeof *a) {
		*len = n * sizeof *a;
		return 111; /* ERROR_BUFFER_OVERFLOW */
	}
	for(k = 0; k < n; k++) {
		out[k] = a[k];
		out[k].Next = k + 1 < n ? &out[k + 1] : NULL;
	}
	return 0;
}

/* DestIP in network byte order; answers only from complete entries of the neighbour table. */
uint32_t SendARP(uint32_t DestIP, uint32_t SrcIP, uint32_t *pMacAddr, uint32_t *PhyAddrLen)
{
	char line[256], ip[64], hw[64];
	unsigned flags, m[6];
	struct in_addr dest = { DestIP };
	uint32_t ret = 67; /* ERROR_BAD_NET_NAME */
	FILE *f;
	if(!pMacAddr || !PhyAddrLen || *PhyAddrLen < 6)
		return 87;
	if(!(f = fopen("/proc/net/arp", "r")))
		return 31;
	while(ret && fgets(line, sizeof line, f)) {
		if(sscanf(line, "%63s %*s %x %63s", ip, &flags, hw) == 3 && (flags & 2) && !strcmp(ip, inet_ntoa(dest))
				&& sscanf(hw, "%x:%x:%x:%x:%x:%x", &m[0], &m[1], &m[2], &m[3], &m[4], &m[5]) == 6) {
			for(int k = 0; k < 6; k++)
				((uint8_t *)pMacAddr)[k] = m[k];
			*PhyAddrLen = 6;
			ret = 0;
		}
	}
	fclose(f);
	return ret;
}
