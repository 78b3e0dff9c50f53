/*
 * Drives the assignment map by turning orders, agents and coordinates into pin objects and passing
 * them, by script function name, through the inherited ExecuteScript. Every add method first
 * checks that the coordinates it needs are valid and quietly skips the call otherwise, so
 * ConvertToOrderPin and the agent pin builder can read latitude and longitude values without
 * further checks. Agent lists go through ConvertToAgentPins, which also decides the status text
 * and the name shown on each pin. The Clear methods send bare script names with no parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObleMex.Core.Application.Util;
using ObleMex.Core.Domain.Enums;
using ObleMex.Core.Domain.Model;
using ObleMex.Core.Presentation.Model.Map;
using ObleMex.Core.Properties;

namespace ObleMex.Core.Presentation.Script
{
    public class AssignmentMapScriptExecutor : MapScriptExecutor
    {
        /// <summary>
        /// Both origin and destination must have a valid LatLng, because ConvertToOrderPin reads
        /// both coordinates directly.
        /// </summary>
        public void AddOrderPin(Order order, int index)
        {
            if (order.OriginLocation?.Address?.LatLng?.IsValid != true || order.DestLocation?.Address?.LatLng?.IsValid != true)
            {
                return;
            }

            OrderPin orderPin = ConvertToOrderPin(order, index);
            ExecuteScript("addOrderPin", orderPin);
        }

        /// <summary>
        /// Builds the same pin with the same checks as AddOrderPin, but sends it to a separate
        /// script function so the current order is kept apart from the other order pins.
        /// </summary>
        public void AddCurrentOrder(Order order, int index)
        {
            if (order.OriginLocation?.Address?.LatLng?.IsValid != true || order.DestLocation?.Address?.LatLng?.IsValid != true)
            {
                return;
            }

            OrderPin orderPin = ConvertToOrderPin(order, index);
            ExecuteScript("addCurrentOrder", orderPin);
        }

        public void AddAgent(AssignedAgent agent, OrderStatus orderStatus, OrderCount orderCount)
        {
            // Without counts there is nothing to show, so a null orderCount skips the pin just as
            // an invalid position does; the pin's status is the given order status, and missing
            // counts are sent as 0.
            if (orderCount == null || agent.LatLng?.IsValid != true)
            {
                return;
            }

            AgentPin agentPin = new AgentPin
            {
                Id = agent.Id,
                Name = agent.Contact?.Name,
                Status = orderStatus.ToString(),
                Latitude = agent.LatLng.Latitude.Value,
                Longitude = agent.LatLng.Longitude.Value,
                AssignedCount = orderCount.AssignedOrdersCount ?? 0,
                PickedUpCount = orderCount.PickedUpOrdersCount ?? 0
            };

            ExecuteScript("addAgent", agentPin);
        }

        public void AddAgents(IEnumerable<AgentOrderCount> agents)
        {
            AgentPin[] agentPins = ConvertToAgentPins(agents);

            // Agents without a valid position are dropped by ConvertToAgentPins, and if none
            // remain no script call is made.
            if (agentPins.Length > 0)
            {
                ExecuteScript("addAgents", agentPins);
            }
        }

        public void SetAgentOrders(List<Order> orders)
        {
            // The conversion and script call run on the UI dispatcher thread through Invoke, which
            // blocks the caller until they finish.
            UIThreadHelper.UIDispatcher.Invoke(() =>
            {
                OrderPin[] orderPins = orders?
                .Where(o => o.OriginLocation?.Address?.LatLng?.IsValid == true && o.DestLocation?.Address?.LatLng?.IsValid == true)
                .Select(o => this.ConvertToOrderPin(o, orders.IndexOf(o) + 1))
                .ToArray();

                if (orderPins != null && orderPins.Length > 0)
                {
                    ExecuteScript("setAgentOrders", orderPins);
                }
                else
                {
                    // A null or fully filtered list clears the previous orders instead of leaving
                    // stale pins on the map.
                    ClearAgentOrders();
                }
            });
        }

        public void AddPartner(LatLng latlng)
        {
            if (latlng?.IsValid != true)
            {
                return;
            }

            MapCoordinate parameter = new MapCoordinate
            {
                Latitude = latlng.Latitude.Value,
                Longitude = latlng.Longitude.Value
            };

            ExecuteScript("addPartner", parameter);
        }

        public void SetPointPin(LatLng latlng)
        {
            if (latlng?.IsValid != true)
            {
                return;
            }

            MapCoordinate parameter = new MapCoordinate
            {
                Latitude = latlng.Latitude.Value,
                Longitude = latlng.Longitude.Value
            };

            ExecuteScript("setPointPin", parameter);
        }

        public void UpdateAgents(List<AgentOrderCount> agents)
        {
            AgentPin[] agentPins = ConvertToAgentPins(agents);

            if (agentPins.Length > 0)
            {
                ExecuteScript("updateAgents", agentPins);
            }
        }

        /// <summary>
        /// Unlike AddAgents, the ids are sent without any position filter, even when the list is
        /// empty.
        /// </summary>
        public void RemoveAgents(List<AgentOrderCount> agents)
        {
            var agentIds = agents.Select(a => new { AgentId = a.AgentId });
            ExecuteScript("removeAgents", agentIds);
        }

        /// <summary>
        /// A null id is serialized as a null AgentId.
        /// </summary>
        public void SelectAgent(long? agentId)
        {
            ExecuteScript("selectAgent", new { AgentId = agentId });
        }

        public void ChangeVisibleAgentNames(bool isAgentNameVisibled)
        {
            ExecuteScript("changeVisibleAgentNames", isAgentNameVisibled);
        }

        public void ClearAgents()
        {
            ExecuteScript("clearAgents");
        }

        public void ClearSelectedAgent()
        {
            ExecuteScript("clearSelectedAgent");
        }

        public void ClearAgentOrders()
        {
            ExecuteScript("clearAgentOrders");
        }

        public void ClearCurrentOrder()
        {
            ExecuteScript("clearCurrentOrder");
        }

        public void ClearOrderPin()
        {
            ExecuteScript("clearOrderPin");
        }

        public void ClearPin()
        {
            ExecuteScript("clearPin");
        }

        private OrderPin ConvertToOrderPin(Order order, int number)
        {
            var originCompany = order.OriginLocation.CompanyName;
            // TrimStart removes leading characters that appear anywhere in CityDo, not the CityDo
            // text as a prefix: with CityDo "AB" and address "BA 12", the result is " 12".
            var dest = order.DestLocation.Address.BunjiAddress.TrimStart(order.DestLocation.Address.CityDo.ToArray());

            // A blank company name or trimmed address is shown as "-".
            OrderPin orderPin = new OrderPin
            {
                Id = order.Id,
                Number = number,
                Origin = new OrderCoordinate
                {
                    Name = string.IsNullOrWhiteSpace(originCompany) ? "-" : originCompany,
                    Latitude = order.OriginLocation.Address.LatLng.Latitude.Value,
                    Longitude = order.OriginLocation.Address.LatLng.Longitude.Value
                },
                Destination = new OrderCoordinate
                {
                    Name = string.IsNullOrWhiteSpace(dest) ? "-" : dest,
                    Latitude = order.DestLocation.Address.LatLng.Latitude.Value,
                    Longitude = order.DestLocation.Address.LatLng.Longitude.Value
                },
                DisplayDeliveryType = order.DisplayDeliveryType,
                IsShared = order.IsSharedOrder
            };

            return orderPin;
        }

        private AgentPin[] ConvertToAgentPins(IEnumerable<AgentOrderCount> agents)
        {
            return agents
                .Where(a => a.LatLng?.IsValid ?? false)
                .Select(a => new AgentPin
                {
                    Id = a.AgentId,
                    Name = a.OtherPartnerAgent ? Resources.other_partner_agent_prefix + a.Contact?.Name : a.Contact?.Name,
                    Status = a.Status == AgentStatus.REJECTING_ORDERS ? a.Status.ToString() : a.OrderStatus.ToString(),
                    Latitude = a.LatLng.Latitude.Value,
                    Longitude = a.LatLng.Longitude.Value,
                    AssignedCount = a.Assigned ?? 0,
                    PickedUpCount = a.Pickedup ?? 0
                })
                .ToArray();
        }
    }
}
