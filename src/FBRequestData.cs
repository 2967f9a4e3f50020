/*
 * Plain data classes for a paged list of request records. RootObject holds a list of Datum entries
 * plus Paging cursors, and each Datum nests its Application, its sender (From) and its target
 * Object. They carry only string and nested fields, so a JSON deserializer can fill them by
 * matching these property names.
 */
using UnityEngine;
using System.Collections.Generic;

public class FBRequestData : MonoBehaviour
{
	public class Application
	{
		public string category { get; set; }
		public string link { get; set; }
		public string name { get; set; }
		public string @namespace {get;set;}
		public string id {get;set;}
	}
	
	public class From
	{
		public string name { get; set; }
		public string id { get; set; }
	}
	
	public class Object
	{
		public string created_time { get; set; }
		public string title {get; set;}
		public string type { get; set; }
		public string id { get; set; }
	}
	
	public class Datum
	{
		public string id { get; set; }
		public Application application {get;set;}
		public string data {get;set;}
		public string message {get;set;}
		public string action_type {get;set;}
		public From from { get; set;}
		public Object @object {get;set;}
	}

	public class Cursors
	{
		public string before { get; set; }
		public string after { get; set;}
	}
	
	public class Paging
	{
		public Cursors cursors { get; set; }
	}

	public class RootObject
	{
		/// <summary>
		/// Starts data as an empty list, so a newly built root has no entries rather than null.
		/// </summary>
		public RootObject()
		{
			data = new List<Datum>();
			data.Clear();
		}
		public List<Datum>data {get;set;}
		public Paging paging {get;set;}
	}
	
}
