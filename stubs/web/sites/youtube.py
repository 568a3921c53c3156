"""Stand-in for YouTube: the gdata.youtube.com Atom feeds (a video, a playlist paged by start-index,
a search) and www.youtube.com's get_video_info stream list that YouTubeGetter reads, with the
streams' media files."""
import urllib.parse
from xml.sax.saxutils import escape, quoteattr
from server import site, catalogue, reply, xml_reply, media, matching, by_id

VIDEOS = catalogue('youtube')
VIDEOS += [
    {'id': 'Fx7kQ2mRiv0', 'title': 'Red Fox Wildlife Film', 'description': 'A fox drinks at dawn.'},
    {'id': 'Ow1tL9sNgt4', 'title': 'Snowy Owl at Night', 'description': 'An owl hunts in the snow.'},
    {'id': 'Bb4rS6dFst8', 'title': 'Brown Bear Wildlife Film', 'description': 'A bear looks for berries.'},
    {'id': 'Hs5pHdOnly2', 'title': 'Harbour Seals in HD', 'description': 'Seals rest on rocks.', 'streams': ['Quality720P']},
]
PLAYLISTS = {'PLwild01': ['Fx7kQ2mRiv0', 'Ow1tL9sNgt4', 'Bb4rS6dFst8']}
STREAMS = ['Quality144P', 'Quality360P', 'Quality720P']
NS = 'xmlns="http://www.w3.org/2005/Atom" xmlns:media="http://search.yahoo.com/mrss/"'


def video(vid):
    return by_id(VIDEOS, vid)


def entry(v, ns=''):
    return ('<entry%s><id>tag:youtube.com,2008:video:%s</id><title>%s</title><updated>2014-01-01T00:00:00Z</updated>'
            '<link rel="alternate" href=%s/><media:group><media:description>%s</media:description></media:group></entry>'
            % (ns, v['id'], escape(v['title']), quoteattr('https://www.youtube.com/watch?v=%s&feature=youtube_gdata' % v['id']),
               escape(v['description'])))


def feed(videos, req):
    start, count = int(req.query.get('start-index') or 1), int(req.query.get('max-results') or 25)
    return xml_reply('<feed %s><id>%s</id><title>YouTube</title><updated>2014-01-01T00:00:00Z</updated>%s</feed>'
                     % (NS, escape(req.url), ''.join(entry(v) for v in videos[start - 1:start - 1 + count])))


@site('gdata.youtube.com')
def gdata(req):
    parts = req.path.strip('/').split('/')
    if parts == ['feeds', 'api', 'videos']:
        return feed(matching(VIDEOS, req.query.get('q')), req)
    if parts[:3] == ['feeds', 'api', 'videos'] and len(parts) == 4 and video(parts[3]):
        return xml_reply(entry(video(parts[3]), ' ' + NS))
    if parts[:3] == ['feeds', 'api', 'playlists'] and len(parts) == 4 and parts[3] in PLAYLISTS:
        return feed([video(i) for i in PLAYLISTS[parts[3]] if video(i)], req)


@site('www.youtube.com', 'youtube.com')
def www(req):
    if req.path == '/get_video_info':
        v = video(req.query.get('video_id'))
        if not v:
            return reply('status=fail&errorcode=100&reason=' + urllib.parse.quote_plus('This video does not exist.'), 'text/plain')
        streams = ','.join(urllib.parse.urlencode({'quality': q, 'url': 'https://www.youtube.com/media/%s/%s.mp4' % (v['id'], q)})
                           for q in v.get('streams', STREAMS))
        return reply(urllib.parse.urlencode({'status': 'ok', 'url_encoded_fmt_stream_map': streams}), 'text/plain')
    parts = req.path.strip('/').split('/')
    if len(parts) == 3 and parts[0] == 'media' and video(parts[1]) and parts[2] in [q + '.mp4' for q in video(parts[1]).get('streams', STREAMS)]:
        return media('youtube-%s-%s' % (parts[1], parts[2][:-4]), 'mp4')
