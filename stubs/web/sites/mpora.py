"""Stand-in for mpora.com, as the Mpora extension reads it: a video page (/videos/{id}) that holds
either its own player id (kvvid=...;) or a link to a YouTube video, the player page
(/videos/{id}/embed) with the JSON of its mobile, sd and hd encodings, and the video search."""
import html
from server import site, catalogue, reply, media, matching

VIDEOS = catalogue('mpora')
VIDEOS += [
    {'id': 'AAbigwave001', 'title': 'Big Wave Surfing at Nazare',
     'description': 'Riders tow into the biggest swell of the winter.'},
    {'id': 'AAnight00002', 'title': 'Night Surfing in Biarritz',
     'description': 'Floodlit waves on the Basque coast.'},
    {'id': 'AAskate00003', 'title': 'Skate Park Session',
     'description': 'A bowl session filmed for YouTube.', 'youtube': 'MpSkate0003'},
]
catalogue('youtube').append({'id': 'MpSkate0003', 'title': 'Skate Park Session',
                             'description': 'A bowl session filmed for YouTube.'})
ENCODINGS = ('mobile', 'sd', 'hd')


def page(v):
    e = html.escape
    if 'youtube' in v:
        player = '<a href=https://www.youtube.com/watch?v=%s rel=nofollow>Watch on YouTube</a>' % v['youtube']
    else:
        player = '<div id="player"></div><script>var ads = "site=mpora;kvvid=%s;pos=pre";</script>' % v['id']
    return reply('<html><head><title>%s | Mpora</title></head><body>\n'
                 '<p class="description" title="%s">%s</p>\n'
                 '<link rel="alternate" title="%s" type="application/json+oembed" href="/oembed?id=%s">\n'
                 '%s\n</body></html>' % (e(v['title']), e(v['description']), e(v['description']),
                                         e(v['title']), v['id'], player))


def embed(v, host):
    sources = ','.join('"%s":{"sources":[{"src":"http://%s/media/%s/%s.mp4","type":"video/mp4"}]}'
                       % (enc, host, v['id'], enc) for enc in ENCODINGS)
    return reply('<html><body><div id="player"></div><script>\n'
                 'new Player({"autoplay":false,"video":{"id":"%s","encodings":{%s}}});\n'
                 '</script></body></html>' % (v['id'], sources))


def search(query):
    items = ''.join('<li><a href="/videos/%s"><img src="/thumbs/%s.jpg"></a><a href="/videos/%s">%s</a></li>\n'
                    % (v['id'], v['id'], v['id'], html.escape(v['title'])) for v in matching(VIDEOS, query))
    return reply('<html><body><ul class="results">\n%s</ul></body></html>' % items)


@site('mpora.com', 'www.mpora.com')
def mpora(req):
    if req.path == '/search/videos':
        return search(req.query.get('q'))
    parts = req.path.strip('/').split('/')
    v = next((v for v in VIDEOS if len(parts) > 1 and parts[1] == v['id']), None)
    if v is None:
        return None
    if parts[0] == 'videos' and len(parts) == 2:
        return page(v)
    if parts[0] == 'videos' and parts[2:] == ['embed']:
        return embed(v, req.host)
    if parts[0] == 'media' and len(parts) == 3 and parts[2][:-4] in ENCODINGS:
        return media('mpora-%s-%s' % (v['id'], parts[2][:-4]), 'mp4')
    return None
